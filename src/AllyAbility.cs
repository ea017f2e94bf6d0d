/// <summary>
/// Lets the animal join a leader's group: it takes the leader's side and follows it.
/// </summary>
public class AllyAbility : PassiveAbility
{
    public bool isAlly;
    public bool iFuckedWithYou;

    public void SetAlly(Animal leader)
    {
        animal.side = leader.side;
        animal.tag = "ally";
        GetAbility<PathFindAbility>().target = leader.transform;
        isAlly = true;
    }

    public void MakeThisAllyNeutral()
    {
        animal.side = Animal.Side.Neutral;
        animal.tag = "Untagged";
        GetAbility<PathFindAbility>().target = null;
        isAlly = false;
    }
}
