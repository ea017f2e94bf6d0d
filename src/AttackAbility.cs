using System.Collections;
using GameCore;
using UnityEngine;

/// <summary>
/// Its button hits the nearest living animal of another side in the trigger. Hit is the one routine
/// for every attack: damage, the Player's kill reward, and the enemy's health bar.
/// </summary>
public class AttackAbility : ActiveAbility
{
    public StatBar enemyHealthBar;
    public PlayerTriggerCollider triggerCollider;
    public float damage = 10;

    Coroutine showEnemyHealthCoroutine;

    public override void AbilityStart()
    {
        base.AbilityStart();
        triggerCollider.itemCheckers.Add(this);
    }

    /// <summary>
    /// The Health of a living animal of another side, or null.
    /// </summary>
    public Health EnemyHealth(GameObject item)
    {
        var enemy = item != null ? item.GetComponent<Animal>() : null;
        if ( enemy == null || enemy.side == animal.side ) return null;

        var health = enemy.GetAbility<Health>();
        return health != null && health.Value > 0 ? health : null;
    }

    public override bool CheckItem(GameObject item)
    {
        if ( EnemyHealth(item) != null )
            AddActivator(item);

        // Others (grab, eat) may still want the item.
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        RemoveActivator(item);
    }

    // Whatever killed it, a dead animal is no longer an enemy in reach.
    protected override void Update()
    {
        base.Update();

        foreach ( var item in activators.ToArray() )
            if ( EnemyHealth(item as GameObject) == null )
                RemoveActivator(item);
    }

    public override void Act()
    {
        base.Act();

        Health nearest = null;
        var distance = 0f;
        foreach ( var item in triggerCollider.collidedObjects )
        {
            var health = EnemyHealth(item);
            if ( health == null ) continue;

            var itemDistance = (item.transform.position - animal.transform.position).sqrMagnitude;
            if ( nearest == null || itemDistance < distance )
            {
                nearest = health;
                distance = itemDistance;
            }
        }

        if ( nearest != null )
            Hit(nearest, damage);
    }

    public void Hit(Health health, float value)
    {
        var killed = health.ApplyDamage(value, true, true);
        if ( killed && playerAbility )
        {
            // The same rewards as HuntAbility's kills.
            if ( health.GetAbility<AgressiveAbility>() == null )
            {
                GameManager.Instance.AddMoney(25);
                Mission.Progress(TaskType.KillPeacefulAnimal);
            }
            else if ( health.GetAbility<BossAbility>() != null )
            {
                GameManager.Instance.AddMoney(100);
                Mission.Progress(TaskType.KillPredator);
                Mission.Progress(TaskType.KillBoss);
            }
            else
            {
                GameManager.Instance.AddMoney(50);
                Mission.Progress(TaskType.KillPredator);
            }
        }

        ShowEnemyHealth(health.Value / health.maxValue);
    }

    public void ShowEnemyHealth(float value)
    {
        if ( enemyHealthBar == null ) return;

        enemyHealthBar.fillAmount = value;
        if ( showEnemyHealthCoroutine != null ) StopCoroutine(showEnemyHealthCoroutine);
        showEnemyHealthCoroutine = StartCoroutine(ShowEnemyHealthCoroutine());
    }

    IEnumerator ShowEnemyHealthCoroutine()
    {
        // Shown for 3 s after the latest hit.
        enemyHealthBar.gameObject.SetActive(true);
        yield return new WaitForSeconds(3);
        enemyHealthBar.gameObject.SetActive(false);
    }
}
