using UnityEngine;

namespace Core
{
    public interface IInputController
    {
        /// <summary>
        /// The position the player steers to this frame, from the current one.
        /// </summary>
        Vector3 GetNewPosition(Vector3 currentPosition);
    }
}
