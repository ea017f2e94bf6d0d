/*
 * Gives every renderer under parentTransform one material, drawn at random from weighted-threshold
 * entries, and copies that entry's satiety and health onto the child Food. AbilityAwake gathers
 * the renderers and Food and then runs the draw through SetPubl. Set calls AbilityAwake itself if
 * the renderers were not gathered yet.
 */
using UnityEngine;

public class CustomizeFlowerAbility : CustomizeAbillity
{
    public Transform parentTransform;
    public MaterialProbability[] materials;
    public Food flowerFood;

    Renderer[] renderers;

    public override void AbilityAwake()
    {
        base.AbilityAwake();

        if (parentTransform != null)
        {
            flowerFood = parentTransform.GetComponentInChildren<Food>();

            renderers = parentTransform.GetComponentsInChildren<Renderer>(true);
            totalObjects = materials.Length;
            SetPubl();
        }
    }

    protected override void Set()
    {
        if (renderers == null)
            AbilityAwake();

        int materialsCount = materials.Length;
        int tries = 0;
        Material mat;
        if (materialsCount > 0 && renderers.Length > 0)
        {
            if (materialsCount == 1)
            {
                selected = 0;
            }
            else
            {
                do
                {
                    // The draw falls in [0, 1], and the loop picks the entry with the largest
                    // range not above it. For example, ranges 0.1, 0.3 and 0.7 with a draw of 0.5
                    // select index 1. An entry whose range is 0 is never picked here, because
                    // smallProb starts at 0.
                    float rndFloat = Random.Range(0f, 1000f) * 0.001f;
                    float smallProb = 0;
                    for(int k = 0; k < materialsCount; k++)
                    {
                        if(rndFloat >= materials[k].range && materials[k].range > smallProb)
                        {
                            smallProb = materials[k].range;
                            selected = k;
                        }
                    }

                    tries++;
                    // If no entry qualifies, selected keeps its earlier value. The loop repeats
                    // while that value is negative, and the third try forces index 0.
                    if (tries >= 3) selected = 0;
                } while (selected < 0);
            }
            mat = materials[selected].material;
            foreach (Renderer r in renderers)
            {
                r.sharedMaterial = mat;
            }

            if (flowerFood)
            {
                flowerFood.satietyRestore = materials[selected].satiety;
                flowerFood.healthRestore = materials[selected].health;
            }
        }
    }

    public void SetPubl()
    {
        Set();
    }
}
