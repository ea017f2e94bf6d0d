/*
 * Raises OnWinLevel for its subscribers; with none, WinLevel does nothing.
 */
using System;

public static class LevelEvents
{
    public static event Action OnWinLevel;

    public static void WinLevel()
    {
        if (OnWinLevel != null)
            OnWinLevel();
    }
}
