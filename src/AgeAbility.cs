/*
 * Takes the index saved under "age" when the ability wakes and applies that age's scale at start.
 * SetAge saves a new index, rescales the animal, refreshes the camera rig scaler and passes the
 * new scale to SetAgeAction.
 */
using System;
using UnityEngine;

/// <summary>
/// The animal's age, saved under "age": each age has its own scale.
/// </summary>
public class AgeAbility : PassiveAbility
{
    [Serializable]
    public class Age
    {
        public float scale = 1;
    }

    public Age[] ages;
    public int selected;

    public event Action<float> SetAgeAction;

    public Age currentAge
    {
        get { return ages[selected]; }
    }

    public override void AbilityAwake()
    {
        base.AbilityAwake();
        // Clamped into ages: with 3 ages, a saved 5 becomes 2; PlayerPrefs.GetInt gives 0 when
        // nothing is saved.
        selected = Math.Max(0, Math.Min(PlayerPrefs.GetInt("age"), ages.Length - 1));
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        animal.transform.localScale = Vector3.one * currentAge.scale;
    }

    public void SetAge(int index)
    {
        selected = index;
        PlayerPrefs.SetInt("age", index);
        animal.transform.localScale = Vector3.one * currentAge.scale;

        if ( CameraRigAgeScaler.Instance != null )
            CameraRigAgeScaler.Instance.SetScale();

        if ( SetAgeAction != null )
            SetAgeAction(currentAge.scale);
    }
}
