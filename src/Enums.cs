/// <summary>
/// Kinds of mission progress passed to Mission.Progress, then the states and opening sides of
/// doors.
/// </summary>
public enum TaskType
{
    None,
    Eat,
    KillPeacefulAnimal,
    KillPredator,
    KillBoss,
    FindFemale,
    GetChildToAGroup,
    MoveFemaleToHome,
    MakeAChild,
    GrowAChild
}

public enum DoorState
{
    Closed,
    Opening,
    Open,
    Closing
}

public enum DoorOpeningSide
{
    Positive,
    Negative
}
