using System;
using UnityEngine;

/// <summary>
/// One look of a flower: its material, the roll it needs (range) and the food values it gives.
/// </summary>
[Serializable]
public class MaterialProbability
{
    public float range;
    public Material material;
    public float satiety;
    public float health;
}
