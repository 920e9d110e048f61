public enum SettingEvent
{
    IsMusicEnabledValueChanged,
    IsSoundEnabledValueChanged,
    IsVibroEnabledValueChanged
}
