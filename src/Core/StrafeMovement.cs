/*
 * Swings an object sideways around its starting x in one full sine cycle per 1/speed seconds,
 * while leaving z to whatever else moves it. The phase t wraps from above 1 back to 0.
 * SetDirectionAndStartTime sets the sign of the swing and the starting phase.
 */
using UnityEngine;

namespace Core
{
    /// <summary>
    ///     Use for creating enemy ships. This movement type allow them to
    ///     strafe through the battlefield and create a more interesting
    ///     dynamic
    /// </summary>
    public class StrafeMovement : MonoBehaviour
    {
        [SerializeField] private float speed = 1;
        [SerializeField] private float delta = 1;
        [SerializeField] private float startTime;

        private float t;
        private float movementDelta;
        private Vector3 startPosition;
        private Vector3 currentPosition;

        private void Start()
        {
            startPosition = transform.position;
            t = startTime;
            movementDelta = delta;
        }

        public void SetDirectionAndStartTime(bool isForward, float time)
        {
            movementDelta = isForward ? delta : -delta;
            t = time;
        }

        private void Update()
        {
            if (TimeManager.IsGamePaused)
            {
                return;
            }

            t += Time.deltaTime * speed;

            if (t > 1)
            {
                t = 0;
            }

            // z is read from the live transform so PlatformManager's scrolling is kept; e.g. with
            // delta 1 at t=0.25 the object sits 1 unit along +x from its start.
            currentPosition.Set(startPosition.x + Sin(t) * movementDelta, startPosition.y, transform.position.z);
            transform.position = currentPosition;
        }

        private float Sin(float time)
        {
            return Mathf.Sin(Mathf.Clamp01(time) * 2 * Mathf.PI);
        }
    }
}
