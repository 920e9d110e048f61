namespace Core
{
    public enum SettingsParameter
    {
        Music,
        Sound,
        Vibro
    }
}
