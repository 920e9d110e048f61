public enum GameDataKeys
{
    Coin,
    CoinAdded,
    HighScore,
    LandedOnPaparazziTimes,
    CurrentLetter,
    CurrentSkin
}
