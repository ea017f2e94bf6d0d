using System;
using UnityEngine;

/// <summary>
/// Hits every living animal of another side in the trigger once, for baseAttackValue plus
/// addAttackValue per level, through AttackAbility's hit (PoisonAttackAbility makes that hit itself).
/// </summary>
public class SuperAttackAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public float baseAttackValue = 10;
    public float addAttackValue = 5;
    [HideInInspector]
    public AttackAbility attackAbility;

    public event Action SuperAttackEvent;

    public override void AbilityStart()
    {
        base.AbilityStart();
        attackAbility = GetAbility<AttackAbility>();
        // Available whenever nothing deactivates it.
        AddActivator(this);
    }

    public override void Act()
    {
        base.Act();

        if ( SuperAttackEvent != null )
            SuperAttackEvent();

        if ( this is PoisonAttackAbility ) return;

        foreach ( var item in triggerCollider.collidedObjects )
        {
            var health = attackAbility.EnemyHealth(item);
            if ( health != null )
                attackAbility.Hit(health, baseAttackValue + level * addAttackValue);
        }
    }
}
