public static class Build
{
    public enum DenyReasons
    {
        none,
        OutOfGridBounds,
        OnLevelObstacle,
        TooClosetoAnotherBuilding,
        RunOutOfMoney,
        TutorialStepSecondFloor,
        WrongGridObjectType,
        WrongSpecialization,
        IsLocked
    }
}
