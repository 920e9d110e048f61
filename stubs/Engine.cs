// Stand-in for the Unity engine: the player loop (Awake, deferred Start, Update, coroutines,
// OnGUI, OnDestroy) and time. Engine itself is the stand-in-only part a host calls to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyedObjects = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static int frameCount { get; private set; }

        internal static void Awaken(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            behaviours.Add(behaviour);
            pendingStarts.Add(behaviour);
            Send(behaviour, "Awake");
        }

        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Step();
            }
        }

        public static void Step()
        {
            frameCount++;
            foreach (var behaviour in pendingStarts.ToArray())
            {
                if (behaviour.isActiveAndEnabled)
                {
                    pendingStarts.Remove(behaviour);
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            SendToRunning("Update");
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutines.Contains(coroutine) && coroutine.IsDue() && !coroutine.MoveNext())
                {
                    coroutines.Remove(coroutine);
                }
            }
            GUI.labels.Clear();
            // OnGUI is sent once per frame here, while Unity calls it once per GUI event, so at
            // least twice a frame for layout and repaint.
            SendToRunning("OnGUI");
            // Like Unity, a destroyed object's woken components get OnDestroy at the frame's end.
            foreach (var destroyed in destroyedObjects.ToArray())
            {
                foreach (var component in destroyed.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.awoken)
                    {
                        Send(behaviour, "OnDestroy");
                    }
                }
            }
            destroyedObjects.Clear();
            Input.EndFrame();
        }

        /// <summary>
        /// Forgets every object, coroutine, input and the frame count, so a new scene starts clean.
        /// </summary>
        public static void Reset()
        {
            behaviours.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            destroyedObjects.Clear();
            frameCount = 0;
            Input.Reset();
            GUI.labels.Clear();
            Application.quitRequested = false;
        }

        private static void SendToRunning(string message)
        {
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, message);
                }
            }
        }

        /// <summary>
        /// Calls a message by name, private ones too, the most derived declaration first. Like
        /// Unity, an exception is logged and the frame goes on.
        /// </summary>
        private static void Send(MonoBehaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private int resumeFrame;
        private float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool IsDue()
        {
            return Engine.frameCount >= resumeFrame && Time.time >= resumeTime - 0.0001f;
        }

        /// <summary>
        /// Runs to the next yield; null waits a frame, WaitForSeconds waits that long.
        /// </summary>
        internal bool MoveNext()
        {
            if (!routine.MoveNext())
            {
                return false;
            }
            resumeFrame = Engine.frameCount + 1;
            // Any other yielded value, such as a nested IEnumerator, just waits one frame here,
            // whereas Unity would run the nested routine to its end before resuming.
            resumeTime = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A fixed frame time of 1/60 s.
    /// </summary>
    public static class Time
    {
        public static float deltaTime => 1f / 60;

        /// <summary>
        /// Unscaled time equals scaled time here because this stub has no timeScale; in Unity the
        /// two differ whenever timeScale is not 1.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;

        public static float time => Engine.frameCount * deltaTime;
    }
}
