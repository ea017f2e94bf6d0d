/*
 * Stops both particle systems at Start. After that, it plays the age particle when the age ability
 * reports a changed scale, and the super attack particle on each super attack event. Each handler
 * is subscribed only when both the particle and its ability are assigned.
 */
using UnityEngine;

public class PlayerParticlesController : MonoBehaviour
{
	[Header("Age particle: ")]
	public AgeAbility AnimalAge;
	public ParticleSystem AgeParticle;

	[Header("Super attack particle: ")]
	public SuperAttackAbility SuperAttackAbility;
	public ParticleSystem SuperAttackParticle;

	private float currentAgeScale = 1f;
	// Start is called before the first frame update
	void Start()
	{
		if (AgeParticle)
		{
			AgeParticle.Stop(true);
		}
		if (SuperAttackParticle)
		{
			SuperAttackParticle.Stop(true);
		}


		if (AgeParticle)
		{
			if (AnimalAge)
			{
				currentAgeScale = AnimalAge.currentAge.scale;
				AnimalAge.SetAgeAction += PlayAgeParticle;
			}
		}

		if (SuperAttackParticle)
		{
			if(SuperAttackAbility)
			{
				SuperAttackAbility.SuperAttackEvent += PlaySuperAttackParticle;
			}
		}

	}

	void PlaySuperAttackParticle()
	{
		SuperAttackParticle.Play(true);
	}

	void PlayAgeParticle(float scale)
	{
		// Repeated reports of the same scale are ignored.
		if (currentAgeScale != scale)
		{
			currentAgeScale = scale;
			AgeParticle.Play(true);
		}
	}

}
