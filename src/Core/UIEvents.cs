namespace Core
{
    public enum UIEvents
    {
        MusicButtonClicked,
        SoundsButtonClicked,
        VibroButtonClicked
    }
}
