/// <summary>
/// One of totalObjects looks; selected stays -1 until one is picked.
/// </summary>
public class CustomizeAbillity : Ability
{
    public int selected = -1;
    public int totalObjects;

    /// <summary>
    /// Picks the look; a subclass overrides it.
    /// </summary>
    protected virtual void Set()
    {
    }
}
