/*
 * Edible object whose progress fills as eaters bite it, reporting each bite's share of the whole.
 * Check returns a Food for any target, adding one when neither the target nor its parents have
 * one. Awake sizes it from renderer bounds when no size is set and keeps only the non-trigger
 * colliders, which SetTrigger then toggles.
 */
using System.Collections.Generic;
using UnityEngine;

public class Food : MonoBehaviour
{
    public bool infinite = false;
    public float size;
    public float progress;
    public bool isSpecial;
    public bool needToDestroyParent;
    public List<Collider> colliders;
    public bool isBag;

    public float healthRestore = 15f;
    public float satietyRestore = 15f;

    public static Food Check(GameObject target)
    {
        if (target == null) return null;

        Food food = target.GetComponent<Food>();

        if (food == null)
        {
            food = target.GetComponentInParent<Food>();
        }

        if (food == null)
        {
            // On an active object the new component's Awake runs inside AddComponent, so the
            // Animal size set next replaces any size it computed from renderers.
            food = target.AddComponent<Food>();
            Animal animal = target.GetComponent<Animal>();

            if (animal != null)
            {
                food.size = animal.size;
            }
            
        }

        return food;
    }

    void Awake()
    {
        if (size == 0f)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();

            foreach (Renderer r in renderers)
            {
                size += r.bounds.size.magnitude;
            }
        }


        colliders = new List<Collider>(GetComponentsInChildren<Collider>());

        // Stepping i back after RemoveAt rechecks the element that moved into that slot.
        for (int i = 0; i < colliders.Count; i++)
        {
            if (colliders[i].isTrigger)
            {
                colliders.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Returns the progress gained by this bite, capped at 1: progress 0.9, damage 1 and a roll of
    /// 0.3 reach 1.2, and 1 − 0.9 = 0.1 is returned; food already at 1 returns 0.
    /// </summary>
    public float Eat(EatAbility target, float damage)
    {
        float oldProgress = (progress >= 1f)? 1f : progress;

        if (progress < 1f)
        {
            progress += damage * Random.Range(0.2f, 0.4f);
            if (progress >= 1f)
            {
                target.Ate(size, (GetComponent<Animal>() != null));

                if (!infinite)
                {
                    // Vector3.down times a negative number points up, so eaten food is moved far
                    // up at once and destroyed a second later.
                    transform.position = Vector3.down * -999999f;
                    Destroy(gameObject, 1f);

                    // The parent goes only when this is its last child, a little after the child.
                    if (needToDestroyParent && transform.parent.childCount == 1)
                    {
                        Destroy(transform.parent.gameObject, 1.1f);
                    }
                }
                else
                {
                    // Infinite food starts over and reports the rest of its bar as eaten.
                    progress = 0f;
                    return 1f - oldProgress;
                }

                
            }
        }

        float newProgress = (progress >= 1f) ? 1f : progress;

        return newProgress - oldProgress;
    }

    public void SetTrigger(bool isTrigger)
    {
        foreach (Collider c in colliders)
        {
            c.isTrigger = isTrigger;
        }
    }
}
