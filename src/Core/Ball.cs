/*
 * Moves the player ball. Each unpaused frame it advances a bounce phase t from 0 to 1, sets the
 * height from a half-sine of that phase and takes x from the input controller, then raises
 * BounceEnd when the phase wraps. Trigger enter and exit are passed on to subscribers as the
 * collider plus a flag, true on enter and false on exit. Setting BounceTime sets the phase rate,
 * so one full bounce lasts that many seconds.
 */
using System;
using Core;
using UnityEngine;

namespace Core
{
    /// <summary>
    ///     Represents player, it update ball movement and detect contacts with other gameobjects
    /// </summary>
    public class Ball : MonoBehaviour
    {
        private IInputController inputController;

        public float bounceAmount = 2;
        /// <summary>
        /// Phase units per second; the default of 1 gives a one-second bounce until BounceTime is
        /// set.
        /// </summary>
        private float bounceSpeed = 1;

        [SerializeField] private AnimationCurve flyingTimeData;

        private Vector3 _desiredX;
        private float _bounceTime;

        private float t;

        private Vector3 startPosition;
        private Vector3 currentPosition;

        public event Action<Collider, bool> Trigger;
        public event Action BounceEnd;

        public float BounceTime
        {
            get { return _bounceTime; }
            set
            {
                _bounceTime = value;
                if (!Mathf.Approximately(value, 0))
                {
                    // E.g. a BounceTime of 0.5 gives a bounceSpeed of 2, so t runs from 0 to 1 in
                    // half a second; a value near zero keeps the previous speed and avoids
                    // dividing by zero.
                    bounceSpeed = 1 / value;
                }
            }
        }

        private void Start()
        {
            startPosition = transform.position;
            inputController = GetComponent<IInputController>();
        }

        private void OnTriggerEnter(Collider other)
        {
            Trigger?.Invoke(other, true);
        }

        private void OnTriggerExit(Collider other)
        {
            Trigger?.Invoke(other, false);
        }

        public void ResetDefaults()
        {
            currentPosition.Set(0, startPosition.y + Bounce(t) * bounceAmount, 0);
            transform.position = currentPosition;
        }

        private static float Bounce(float time)
        {
            // Half sine: 0 at t=0 and t=1 and a peak of 1 at t=0.5, so mid-bounce the ball is
            // bounceAmount above its start height.
            return Mathf.Sin(Mathf.Clamp01(time) * Mathf.PI);
        }

        private void Update()
        {
            if (TimeManager.IsGamePaused)
            {
                return;
            }

            UpdateTime();
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            float newXPos = inputController.GetNewPosition(transform.position).x;
            currentPosition.Set(newXPos, startPosition.y + Bounce(t) * bounceAmount, currentPosition.z);
            transform.position = currentPosition;
        }

        private void UpdateTime()
        {
            t += Time.deltaTime * bounceSpeed;
            if (t > 1)
            {
                t = 0;
                BounceEnd?.Invoke();
            }
        }
    }
}
