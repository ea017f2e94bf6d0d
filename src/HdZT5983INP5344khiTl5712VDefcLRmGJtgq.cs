using System;

public static class HdZT5983INP5344khiTl5712VDefcLRmGJtgq
{
    public static event Action OnWinLevel;

    public static void WinLevel()
    {
        if (OnWinLevel != null)
            OnWinLevel();
    }
}
