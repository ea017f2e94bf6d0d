/*
 * Lets a predator claim neutral animals that enter its trigger. A dead animal is tagged food and
 * handed to the eat ability at once, while a living one goes into a watch list. Act scans that
 * list on every call, and once a watched health reads zero, it hands the animal to the eat and
 * grab abilities. Leaving the trigger removes the item from the eat ability's activators and from
 * the watch list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PredatorAbility : PassiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public bool playerCanMoveAnimals;

    EatAbility eatAbility;
    GrabAbility grabAbility;

    /// <summary>
    /// Healths of neutral animals that were alive when they entered the trigger.
    /// </summary>
    List<Health> itemsToCheck;

    public override void AbilityStart()
    {
        base.AbilityStart();
        eatAbility = animal.GetAbility<EatAbility>();
        grabAbility = GetAbility<GrabAbility>();
        triggerCollider.itemCheckers.Add(this);

        itemsToCheck = new List<Health>();
    }

    public override void Act()
    {
        base.Act();
        // A destroyed entry compares equal to null under Unity's object equality; it is removed
        // and the scan stops, because changing the list inside the foreach would fail on the next
        // step.
        foreach (var health in itemsToCheck)
        {
            if (health != null)
            {
                // Exactly zero is required here, while CheckItem accepts zero or less.
                if (health.Value == 0)
                {
                    var otherAnimal = health.animal;
                    var otherHealth = otherAnimal.GetAbility<Health>();
                    if (otherAnimal.side == Animal.Side.Neutral && otherHealth != null)
                    {
                        // The animal is retagged food, then passed to the eat ability with its
                        // Food result and to the grab ability.
                        CheckAnimalTag(ref otherAnimal);

                        if (eatAbility != null)
                        {
                            eatAbility.food = Food.Check(otherAnimal.gameObject);
                            eatAbility.CheckItem(otherAnimal.gameObject);
                        }

                        if (grabAbility != null)
                        {
                            grabAbility.CheckItem(otherAnimal.gameObject);
                        }
                    }
                }
            }
            else
            {
                itemsToCheck.Remove(health);
                break;
            }
        }
    }

    void CheckAnimalTag(ref Animal otherAnimal)
    {
        otherAnimal.tag = "food";
    }

    public override bool CheckItem(GameObject item)
    {
        var otherAnimal = item.GetComponentInChildren<Animal>(true);
        // Ignores items with no Animal in their children and animals on this animal's own side;
        // only neutral animals with Health go further.
        if (otherAnimal != null && otherAnimal.side != animal.side)
        {
            var otherHealth = otherAnimal.GetAbility<Health>();
            if (otherAnimal.side == Animal.Side.Neutral && otherHealth != null)
            {
                if (otherHealth.Value <= 0)
                {
                    CheckAnimalTag(ref otherAnimal);

                    if (eatAbility != null)
                    {
                        eatAbility.food = Food.Check(item);
                        eatAbility.CheckItem(item);
                    }

                    // Returns true only for a neutral animal that is already dead; a living one is
                    // watched and false is returned.
                    return true;
                }
                else
                {
                    itemsToCheck.Add(otherHealth);
                }
            }
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);

        // If the item was an eat activator, the food reference is cleared too.
        if (eatAbility != null && eatAbility.RemoveActivator(item))
        {
            eatAbility.food = null;
        }

        var otherAnimal = item.GetComponentInChildren<Animal>(true);
        if (otherAnimal != null && otherAnimal.side != animal.side)
        {
            var otherHealth = otherAnimal.GetAbility<Health>();
            if (otherHealth != null)
            {
                itemsToCheck.Remove(otherHealth);
            }
        }
    }
}
