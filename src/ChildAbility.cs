using UnityEngine;

/// <summary>
/// A growing young: if its Satiety runs out, the whole brood dies. GrowUp makes it an adult.
/// </summary>
public class ChildAbility : PassiveAbility
{
    [HideInInspector]
    public Transform home;
    [HideInInspector]
    public MakeChildAbility parent;
    [HideInInspector]
    public AllyAbility parentFemale;

    Satiety satiety;

    public override void AbilityStart()
    {
        base.AbilityStart();
        satiety = GetAbility<Satiety>();
    }

    public override void Act()
    {
        base.Act();

        // AllDie kills the brood, and their deaths stop these acts.
        if ( parent != null && satiety.Value <= 0 )
            parent.AllDie();
    }

    public void GrowUp()
    {
        animal.transform.localScale = Vector3.one;

        var particles = GamePrefabs.Instance.childGrowUpParticles;
        if ( particles != null )
            Destroy(Instantiate(particles, animal.transform.position, Quaternion.identity), 5);

        // No longer a child that needs food.
        AddDeactivator(this);
    }
}
