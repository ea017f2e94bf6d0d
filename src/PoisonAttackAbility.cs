/*
 * A super attack that poisons other-side animals touching its trigger. On Act, each one takes a
 * hit at once and then another every second for five seconds, after which the list is cleared.
 * Hits made for the player pay money and advance kill tasks when they finish a target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoisonAttackAbility : SuperAttackAbility
{
	public ParticleSystem PoisonParticle;
	List<Health> enemyHealths = new List<Health>();
	YieldInstruction yi = new WaitForSeconds(1);

	public override void Act()
	{
		base.Act();

		foreach(GameObject col in triggerCollider.collidedObjects)
		{
			if(col == null)
			{
				continue;
			}

			Animal enemy = col.GetComponent<Animal>();
			if (enemy != null && enemy.side != animal.side)
			{
				Health healthAbility = enemy.GetAbility<Health>();
				// An animal listed more than once is poisoned only once.
				if (healthAbility != null && enemyHealths.IndexOf(healthAbility) == -1)
				{
					DamageEnemy(healthAbility);
					enemyHealths.Add(healthAbility);
				}
			}
		}
		

		if (PoisonParticle != null)
		{
			PoisonParticle.Play(true);
		}

		StartCoroutine(CheckAttack());
	}

	IEnumerator CheckAttack()
	{
		for (int i = 0; i < 5; i++)
		{
			yield return yi;

			foreach (Health healthEnemy in enemyHealths)
			{
				if (healthEnemy != null)
				{
					DamageEnemy(healthEnemy);

				}
			}
		}

		enemyHealths.Clear();
	}

	void DamageEnemy(Health enemyHealth)
	{
		// Targets that are already dead are skipped, so each kill is rewarded once.
		if(enemyHealth.Value <= 0)
		{
			return;
		}

		// Damage grows with level. For example, base 10, level 2 and a step of 5 give 20 per hit.
		enemyHealth.ApplyDamage(baseAttackValue + level * addAttackValue, true, true);
		
		if(playerAbility)
		{
			if(enemyHealth.Value <= 0)
			{
				// A target with no aggressive ability pays 25, a boss pays 100, and any other
				// predator pays 50.
				if(enemyHealth.GetAbility<AgressiveAbility>() == null)
				{
					GameCore.GameManager.Instance.AddMoney(25);
          Mission.Progress(TaskType.KillPeacefulAnimal, 1);
				}
				else
				{
					if(enemyHealth.GetAbility<BossAbility>() != null)
					{
						GameCore.GameManager.Instance.AddMoney(100);
						Mission.Progress(TaskType.KillPredator, 1);
            Mission.Progress(TaskType.KillBoss, 1);
          }
          else
					{
            GameCore.GameManager.Instance.AddMoney(50);
            Mission.Progress(TaskType.KillPredator, 1);
          }
				}
			}

			attackAbility.ShowEnemyHealth(enemyHealth.Value / enemyHealth.maxValue);
		}
	}
}
