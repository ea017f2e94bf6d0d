using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reach of an animal: what is inside is offered to every checker as it enters and taken back
/// as it leaves.
/// </summary>
public class PlayerTriggerCollider : MonoBehaviour
{
    public List<Ability> itemCheckers = new List<Ability>();
    public List<GameObject> collidedObjects = new List<GameObject>();

    void OnTriggerEnter(Collider other)
    {
        var item = other.gameObject;
        if ( collidedObjects.Contains(item) ) return;

        collidedObjects.Add(item);
        foreach ( var checker in itemCheckers.ToArray() )
            checker.CheckItem(item);
    }

    void OnTriggerExit(Collider other)
    {
        Uncheck(other.gameObject);
    }

    // An object destroyed inside gets no OnTriggerExit, so it is taken back here as if it had left.
    void Update()
    {
        foreach ( var item in collidedObjects.ToArray() )
            if ( item == null )
                Uncheck(item);
    }

    void Uncheck(GameObject item)
    {
        collidedObjects.Remove(item);
        foreach ( var checker in itemCheckers.ToArray() )
            checker.UncheckItem(item);
    }
}
