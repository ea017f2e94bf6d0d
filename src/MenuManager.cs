using UnityEngine;

/// <summary>
/// Marks the menu scene: GameManager checks for it on its own object.
/// </summary>
public class MenuManager : MonoBehaviour
{
}
