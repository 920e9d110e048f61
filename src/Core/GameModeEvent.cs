namespace Core
{
    public enum GameModeEvent
    {
        IsPolicySigned,
        FirstLaunch,
        CoinsCountChanged,
        ScoreChanged,
        LandedOnPaparazzi,
        ScoreRegistered,
        DebugString
    }
}
