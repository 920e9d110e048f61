using UnityEngine;

namespace Core
{
    /// <summary>
    /// Helps to control game resume and pause logic
    /// </summary>
    public class TimeManager
    {
        /// <summary>
        /// Shared by every instance. Each Update in these files returns early while it is true.
        /// </summary>
        private static bool isGamePaused;

        public static bool IsGamePaused
        {
            get { return isGamePaused; }
            set { isGamePaused = value; }
        }
    }
}
