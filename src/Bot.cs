using UnityEngine;

/// <summary>
/// An animal placed by the BotManager; it frees its spawn point when it is destroyed.
/// </summary>
public class Bot : Animal
{
    [HideInInspector]
    public Transform spawnPoint;

    void OnDestroy()
    {
        if ( BotManager.Instance != null )
            BotManager.Instance.RemoveBot(this);
    }
}
