/*
 * On each Act, adds regenSpeed times refreshTime to Health while Satiety is above 0.1, with
 * regenSpeed taken from a per-level table.
 */
using UnityEngine;
#pragma warning disable 618

public class RegenerationAbility : PassiveAbility
{
    public float[] perLevelRegenerationSpeed;
    public float regenSpeed = 0.5f;

    Health health;
    Satiety satiety;

    public override void AbilityStart()
    {
        base.AbilityStart();
        health = GetAbility<Health>();
        satiety = GetAbility<Satiety>();
    }

    public override void Act()
    {
        base.Act();
        if (satiety.Value > 0.1f)
        {
            // For example, regenSpeed 0.5 and refreshTime 0.2 add 0.1 health per Act.
            health.Value += regenSpeed * refreshTime;
        }
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();
        // The table needs an entry for every level index that reaches this method.
        regenSpeed = perLevelRegenerationSpeed[level];
    }
}
