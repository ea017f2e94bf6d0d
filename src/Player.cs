/*
 * Each frame feeds the horizontal and vertical input axes into the player's MoveAbility; Instance
 * finds the scene's Player lazily.
 */
using UnityEngine;

/// <summary>
/// The animal the joystick drives.
/// </summary>
public class Player : Animal
{
    static private Player instance;

    public static Player Instance
    {
        get
        {
            // Cached after the first search, and searched again once the cached Player is
            // destroyed.
            if ( instance == null )
                instance = FindObjectOfType<Player>();
            return instance;
        }
    }

    void Update()
    {
        var moveAbility = GetAbility<MoveAbility>();
        if ( moveAbility != null )
            moveAbility.moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
    }
}
