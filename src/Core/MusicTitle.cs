namespace Core
{
    public enum MusicTitle
    {
        MainMenu
    }
}
