/// <summary>
/// A static switch for cheats, false until something sets it.
/// </summary>
public static class BuildFlags
{
    public static bool cheats;
}
