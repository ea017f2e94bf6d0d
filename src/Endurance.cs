/// <summary>
/// Recovers recoverySpeed per second.
/// </summary>
public class Endurance : StatAbility
{
    public float recoverySpeed = 10;

    public override void Act()
    {
        base.Act();
        Value += recoverySpeed * refreshTime;
    }
}
