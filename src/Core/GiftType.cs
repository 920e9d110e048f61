namespace Core
{
    public enum GiftType
    {
        Coins,
        Skin
    }
}
