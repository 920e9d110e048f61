namespace Core
{
    public interface GameStats
    {
        /// <summary>
        /// Seconds played in the current run.
        /// </summary>
        float GetGameTime();
    }
}
