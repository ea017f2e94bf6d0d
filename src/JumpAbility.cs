/*
 * Jump that activates itself. Each Act costs 10 endurance and replaces the rigidbody velocity with
 * an up-and-forward launch scaled by jumpMultiplier, which the player takes from
 * perLevelMultiplier by level.
 */
using UnityEngine;

public class JumpAbility : ActiveAbility
{
    public float[] perLevelMultiplier;

    public float jumpHeight = 5;
    public float jumpLength = 3;
    public float jumpMultiplier = 1;
    private Rigidbody rb;
    private MoveAbility moveAbility;
    private Endurance endurance;

    public override void AbilityStart()
    {
        base.AbilityStart();
        endurance = GetAbility<Endurance>();

        moveAbility = GetAbility<MoveAbility>();

        rb = animal.GetComponent<Rigidbody>();

        AddActivator(this);

        // Sets the multiplier before the first jump.
        UpdateLevel();
    }

    public override void Act()
    {
        base.Act();

        endurance.Value -= 10;
        animal.animator.SetTrigger("jump");
        // With defaults: 5 up plus 3 along forward, times 1; the old velocity is overwritten, not
        // added to.
        rb.velocity = (Vector3.up * jumpHeight + animal.transform.forward * jumpLength) * jumpMultiplier;
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        // A missing or empty array keeps the current jumpMultiplier.
        if ( playerAbility && perLevelMultiplier != null && perLevelMultiplier.Length > 0 )
            jumpMultiplier = perLevelMultiplier[level];
    }
}
