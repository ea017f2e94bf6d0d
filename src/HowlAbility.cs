/*
 * Howl that activates itself, so it can be used from the start. Each use shortens the button
 * cooldown by level, adds to the move delay, plays the howl animation and particles, and adds to
 * endurance.
 */
using UnityEngine;

public class HowlAbility : ActiveAbility
{
    private Endurance endurance;
    private MoveAbility move;
    public ParticleSystem HowlParticle;

    public override void AbilityStart()
    {
        base.AbilityStart();

        endurance = GetAbility<Endurance>();
        move = GetAbility<MoveAbility>();

        // The ability activates itself, so howling is available from the start.
        AddActivator(this);
    }

    public override void Act()
    {
        base.Act();
        // 每1級減速 5秒
        buttonCoolDown.CD_multiplier = (60f - 5f * level) / 60f;
        move.delay += 3f;
        animal.animator.SetTrigger("howl");
        endurance.Value += 9999999f;
        if (HowlParticle != null)
        {
            HowlParticle.Play();
        }
        
    }
}
