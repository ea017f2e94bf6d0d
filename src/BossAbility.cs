/// <summary>
/// Marks a boss: killing it pays and counts as a boss kill.
/// </summary>
public class BossAbility : Ability
{
}
