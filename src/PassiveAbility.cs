using System.Collections;
using UnityEngine;

/// <summary>
/// Acts every refreshTime seconds while active; delay postpones the next act once.
/// </summary>
public class PassiveAbility : Ability
{
    public float delay;

    public override void AbilityStart()
    {
        base.AbilityStart();
        StartCoroutine(ActCoroutine());
    }

    IEnumerator ActCoroutine()
    {
        while ( true )
        {
            yield return new WaitForSeconds(refreshTime);

            if ( delay > 0 )
            {
                yield return new WaitForSeconds(delay);
                delay = 0;
            }

            if ( active )
                Act();
        }
    }
}
