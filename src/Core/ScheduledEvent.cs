namespace Core
{
    public enum ScheduledEvent
    {
        LastTimeLoaded
    }
}
