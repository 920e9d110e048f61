using UnityEngine;

namespace Core
{
    /// <summary>
    /// Holds the scene objects that GameMode and PlatformManager reach through GameMode.
    /// </summary>
    public class ReferenceKeeper : MonoBehaviour
    {
        public Ball ball;
        public PlatformManager platformManager;
    }
}
