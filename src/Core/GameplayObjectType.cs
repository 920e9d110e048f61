namespace Core
{
    public enum GameplayObjectType
    {
        FootBallPlayer1,
        Paparazzi1
    }
}
