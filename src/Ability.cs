/*
 * Keeps two lists of objects, activators and deactivators, and turns their changes into an active
 * flag. OnActivate or OnDeactivate runs only when that flag actually flips. Add skips duplicates
 * and Remove reports whether anything was removed, so listeners hear only of real changes.
 * ForceStart runs AbilityStart, marks the ability started, then applies the collected lists once.
 * After that, Update reapplies the level whenever it differs from the one UpdateLevel last
 * recorded.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A part of an animal's behaviour. It is active unless something deactivates it (an ActiveAbility
/// also needs an activator); Animal.Awake and Animal.Start run its AbilityAwake and AbilityStart.
/// </summary>
public class Ability : MonoBehaviour
{
    [HideInInspector]
    public Animal animal;
    [HideInInspector]
    public bool playerAbility;
    public int level;
    public float refreshTime = 0.02f;
    public bool disableAbilityItself = true;
    public List<object> activators = new List<object>();

    public bool active { get; protected set; }

    List<object> deactivators = new List<object>();
    bool started;
    int appliedLevel;

    public void AddActivator(object activator)
    {
        Add(activators, activator);
    }

    public bool RemoveActivator(object activator)
    {
        return Remove(activators, activator);
    }

    public void ClearActivators()
    {
        activators.Clear();
        Changed();
    }

    public void AddDeactivator(object deactivator)
    {
        Add(deactivators, deactivator);
    }

    public void RemoveDeactivator(object deactivator)
    {
        Remove(deactivators, deactivator);
    }

    void Add(List<object> list, object item)
    {
        if ( list.Contains(item) ) return;
        list.Add(item);
        Changed();
    }

    bool Remove(List<object> list, object item)
    {
        if ( !list.Remove(item) ) return false;
        Changed();
        return true;
    }

    // Before the start the lists only collect; ForceStart applies them once.
    void Changed()
    {
        if ( started )
            UpdateState();
    }

    protected virtual void UpdateState()
    {
        // Any deactivator wins. A plain Ability is active with no activators, but an ActiveAbility
        // needs at least one: an ActiveAbility with one activator and no deactivator is active,
        // and adding one deactivator makes it inactive.
        var isActive = deactivators.Count == 0 && (activators.Count > 0 || !(this is ActiveAbility));

        // Set before the early return, so enabled follows the computed state even when active is
        // unchanged; a disabled component also gets no Update calls.
        if ( disableAbilityItself )
            enabled = isActive;

        if ( isActive == active ) return;

        active = isActive;
        if ( active )
            OnActivate();
        else
            OnDeactivate();
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    public void ForceStart()
    {
        if ( started ) return;
        // AbilityStart runs while started is still false, so list changes it makes are only
        // collected; the single UpdateState call afterwards applies them all.
        AbilityStart();
        started = true;
        UpdateState();
    }

    public virtual void AbilityAwake()
    {
    }

    public virtual void AbilityStart()
    {
        UpdateLevel();
    }

    public virtual void Act()
    {
    }

    public virtual void UpdateLevel()
    {
        appliedLevel = level;
    }

    protected virtual void Update()
    {
        // Compared with appliedLevel, so each change of level triggers UpdateLevel once.
        if ( started && level != appliedLevel )
            UpdateLevel();
    }

    public virtual bool CheckItem(GameObject item)
    {
        return activators.Contains(item);
    }

    public virtual void UncheckItem(GameObject item)
    {
    }

    public virtual void AnimalOnCollisionEnter(Collision collision)
    {
    }

    public T GetAbility<T>() where T : Component
    {
        return animal.GetAbility<T>();
    }
}
