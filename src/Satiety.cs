/// <summary>
/// Drains drainSpeed per second.
/// </summary>
public class Satiety : StatAbility
{
    public float drainSpeed = 1;

    public override void Act()
    {
        base.Act();
        Value -= drainSpeed * refreshTime;
    }
}
