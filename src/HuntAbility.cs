/*
 * Pounce attack on small neutral bots. Once per second, a scan started by UpdateState picks the
 * nearest living neutral bot of size 2 or less within huntRadius and shows the button only while
 * one exists. Act spends endurance and jumps, and HuntProcess then pulls the animal toward the
 * target each physics step until it arrives, runs out of time or runs out of endurance. A kill
 * pays money and mission progress by prey type and gives the body to GrabAbility. Being active
 * blocks movement, and StartChecking returns to scanning.
 */
using System.Collections;
using UnityEngine;
using GameCore;

public class HuntAbility : ActiveAbility
{
    private YieldInstruction yi = new WaitForSeconds(1);
    private YieldInstruction yiFrame = new WaitForFixedUpdate();
    private YieldInstruction yiPause = new WaitForSeconds(0.2f);

    public float maxJumpTime = 1;
    public float refreshTime = 10;
    public float huntRadius = 2;
    public float damage = 5;
    public float damageMultiplier = 10;
    public float animationDuration = 2;
    public bool singeAnimalPerAttack = true;
    public float enduranceCost = 25;
    public LayerMask enemyMask;
    private Vector3 jumpVector;
    private Endurance endurance;
    private MoveAbility moveAbility;
    private GrabAbility grabAbility;
    public float[] perLevelMultiplier;
    public StatBar enemyHealthBar;
    [HideInInspector]
    public Coroutine showEnemiesHealthCoroutine;
    private Coroutine checkingHuntCoroutine;
    private Coroutine jumpCoroutine;
    private float jumpedTime;
    public PlayerTriggerCollider trigger;
    private float flyToTargetTime;
    private Transform animalTransform;

    public override void AbilityAwake()
    {
        // Set before the base awake so the base setup sees the flag.
        disableAbilityItself = false;
        base.AbilityAwake();
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Starts blocked by itself; Act lifts this block only when it launches a pounce.
        AddDeactivator(this);

        endurance = GetAbility<Endurance>();
        grabAbility = GetAbility<GrabAbility>();
        moveAbility = GetAbility<MoveAbility>();

        animalTransform = animal.transform;
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        if ( moveAbility )
            moveAbility.AddDeactivator(this);

        // Registering here limits AnimalOnCollisionEnter callbacks to the active period.
        animal.collisionCheckers.Add(this);

        jumpedTime = Time.time;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        if ( moveAbility )
            moveAbility.RemoveDeactivator(this);

        animal.collisionCheckers.Remove(this);

        // Undoes the tilt that AnimalOnCollisionEnter may have applied to the model.
        animal.animator.transform.localRotation = Quaternion.identity;
    }

    Bot nearBotTarget;

    protected override void UpdateState()
    {
        base.UpdateState();
        // Hidden on every state update; the scan re-shows the button when a target exists. The
        // scan is started only if none is running.
        SetButtonActive(false);
        if ( checkingHuntCoroutine == null )
        {
            checkingHuntCoroutine = StartCoroutine(CheckRadiusCoroutine());
        }
    }

    public override void Act()
    {
        // During a hunt, Act only restarts HuntProcess toward the same target.
        if ( active )
        {
            HuntAct();
        }
        else
        {
            flyToTargetTime = 0;

            if ( endurance.Value >= enduranceCost && nearBotTarget != null )
            {
                endurance.Value -= enduranceCost;

                animal.transform.LookAt(nearBotTarget.transform);
                animal.animator.SetTrigger("jump");
                animal.animator.SetFloat("moveForward", 0);
                RemoveDeactivator(this);
                active = true;

                HuntAct();
            }
        }
    }

    public override void AnimalOnCollisionEnter(Collision col)
    {
        if ( active )
        {
            // Tilts the animal onto the contact normal, then deactivates the hunt.
            animalTransform.LookAt(animalTransform.forward + animalTransform.up + animalTransform.position, col.contacts[0].normal);
            AddDeactivator(this);
        }
    }

    private void HuntAct()
    {
        // Stopping the scan matters because each scan pass first sets nearBotTarget to null, which
        // would lose the target mid-flight.
        if ( checkingHuntCoroutine != null ) this.StopCoroutine(checkingHuntCoroutine);
        if ( jumpCoroutine != null ) this.StopCoroutine(jumpCoroutine);
        jumpCoroutine = StartCoroutine(HuntProcess());
    }

    IEnumerator HuntProcess()
    {
        var first = true;
        float deltaTime = 0;

        while ( true )
        {
            // Sampled before the wait, so each step uses the delta of the frame in which it was
            // taken.
            deltaTime = Time.deltaTime;

            if ( first )
            {
                first = false;
                yield return yiPause;
            }
            else
                yield return yiFrame;

            // Closes 10 × deltaTime of the remaining gap per step: at deltaTime 0.02 it covers
            // 20%.
            animalTransform.position = Vector3.Lerp(animalTransform.position, nearBotTarget.transform.position, 10f * deltaTime);
            // Flight drains enduranceCost per second on top of the launch cost: with 25 a full
            // second costs 50 in total.
            endurance.Value -= enduranceCost * deltaTime;
            flyToTargetTime += deltaTime;

            // A flight lasts at most 1 second of summed deltas.
            if ( flyToTargetTime >= 1f || endurance.Value <= 0 )
            {
                AddDeactivator(this);
                StartChecking();
            }
            else if ( (animalTransform.position - nearBotTarget.transform.position).sqrMagnitude < 0.5f * 0.5f )
            {
                active = false;

                var health = nearBotTarget.GetAbility<Health>();

                // A true result from ApplyDamage is treated as a kill. With defaults that is 5 ×
                // 10 = 50 damage; for the player, UpdateLevel replaces damage.
                if ( health && health.ApplyDamage(damage * damageMultiplier) )
                {
                    // Rewards: a bot without AgressiveAbility gives 25, a boss 100 plus both
                    // predator and boss progress, and any other aggressive bot 50.
                    if ( nearBotTarget.GetAbility<AgressiveAbility>() == null )
                    {
                        GameManager.Instance.AddMoney(25);

                        Mission.Progress(TaskType.KillPeacefulAnimal);
                    }
                    else if ( nearBotTarget.GetAbility<BossAbility>() != null )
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

                    // If GrabAbility accepts the body, a Food is added to it and Act is called,
                    // which for non-bag food starts the bag conversion.
                    if ( grabAbility.CheckItem(nearBotTarget.gameObject) )
                    {
                        grabAbility.food = nearBotTarget.gameObject.AddComponent<Food>();
                        grabAbility.Act();
                        AddDeactivator(this);
                        StartChecking();
                        yield break;
                    }
                }

                AddDeactivator(this);
                StartChecking();
            }
        }
    }

    private void StartChecking()
    {
        // Also stops HuntProcess's coroutine, including when called from inside it.
        active = false;
        if ( checkingHuntCoroutine != null ) this.StopCoroutine(checkingHuntCoroutine);
        checkingHuntCoroutine = StartCoroutine(CheckRadiusCoroutine());
        if ( jumpCoroutine != null ) this.StopCoroutine(jumpCoroutine);
    }

    IEnumerator CheckRadiusCoroutine()
    {
        var distance = -1f;
        RaycastHit[] hits;

        while ( true )
        {
            nearBotTarget = null;
            Bot bot = null;
            distance = -1f;

            // While carrying food, hunting or short of endurance, nothing is searched, so the
            // target stays null and the button hidden.
            if ( grabAbility.foodInMouth == null && !active && endurance.Value >= enduranceCost )
            {
                // Sweeps a sphere of radius huntRadius upward by huntRadius, hitting only
                // enemyMask layers.
                hits = Physics.SphereCastAll(animalTransform.position, huntRadius, Vector3.up, huntRadius, enemyMask);
                foreach ( var hit in hits )
                {
                    bot = hit.collider.GetComponent<Bot>();
                    if ( bot && bot.size <= 2 && bot.GetAbility<Health>().Value > 0 && bot.side == Animal.Side.Neutral )
                    {
                        float distanceTemp = (animalTransform.position - bot.transform.position).sqrMagnitude;

                        // A distance of -1 marks that no candidate has been found yet; distances
                        // are compared squared.
                        if ( distance == -1 || distance > distanceTemp )
                        {
                            nearBotTarget = bot;
                            distance = distanceTemp;
                        }
                    }
                }
            }

            SetButtonActive(nearBotTarget != null);

            yield return yi;
        }

    }

    void SetButtonActive(bool isActive)
    {
        if ( button != null )
        {
            button.gameObject.SetActive(isActive);
            button.interactable = isActive;
        }
    }

    /// <summary>
    /// Each call refreshes the fill and restarts the 3 s display, so repeated hits keep the bar
    /// shown.
    /// </summary>
    public void ShowEnemyHealth(float value)
    {
        if ( !enemyHealthBar ) return;
        enemyHealthBar.fillAmount = value;
        if ( showEnemiesHealthCoroutine != null ) this.StopCoroutine(showEnemiesHealthCoroutine);
        showEnemiesHealthCoroutine = StartCoroutine(ShowEnemiesHealthCoroutine());
    }

    IEnumerator ShowEnemiesHealthCoroutine()
    {
        enemyHealthBar.gameObject.SetActive(true);
        var endTime = Time.time + 3f;
        do
        {
            // Yielding 0 waits one frame between time checks.
            yield return 0;
        } while ( endTime > Time.time );
        enemyHealthBar.gameObject.SetActive(false);
    }

    public override void UpdateLevel()
    {
        base.UpdateLevel();

        // For the player, damage is perLevelMultiplier at index level times 250: a multiplier of
        // 0.4 gives 100. The array needs an entry for every level index.
        if ( playerAbility )
            damage = perLevelMultiplier[level] * 250;
    }
}
