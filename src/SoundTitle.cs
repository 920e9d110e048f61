public enum SoundTitle
{
    Gift1,
    CoinCollect1,
    CrowdApplause,
    RoundEnd,
    BallHit1
}
