/// <summary>
/// Marks a predator: killing it pays and counts as a predator kill.
/// </summary>
public class AgressiveAbility : Ability
{
}
