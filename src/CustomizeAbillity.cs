using UnityEngine;

/// <summary>
/// Picks one of totalObjects looks; selected stays -1 until one is picked.
/// </summary>
public class CustomizeAbillity : Ability
{
    public int selected = -1;
    public int totalObjects;

    protected virtual void Set()
    {
        if ( totalObjects > 0 )
            selected = Random.Range(0, totalObjects);
    }
}
