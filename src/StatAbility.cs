using UnityEngine;

/// <summary>
/// A value kept within 0..maxValue that starts full (the base of Health, Endurance and Satiety).
/// </summary>
public class StatAbility : PassiveAbility
{
    public float maxValue = 100;

    // Kept as the amount below the maximum, so the value starts full whenever maxValue is set.
    float missing;

    public virtual float Value
    {
        get { return maxValue - missing; }
        set { missing = maxValue - Mathf.Clamp(value, 0, maxValue); }
    }
}
