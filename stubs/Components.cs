// Stand-in for the Unity engine: the built-in components and assets the scripts use. Nothing is
// rendered or heard: a played sound and a played particle system are printed instead.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int scaledPixelWidth => Screen.width;
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public float pitch = 1;

        public void Play()
        {
            PlayOneShot(clip, 1);
        }

        public void Stop()
        {
        }

        public void PlayOneShot(AudioClip audioClip, float volumeScale)
        {
            if (!mute && audioClip != null)
            {
                Console.WriteLine($"sound: {audioClip.name} pitch {pitch:0.00}");
            }
        }
    }

    public class Animator : Behaviour
    {
        public void SetTrigger(string triggerName)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration;
        }

        public MainModule main;

        public void Clear()
        {
        }

        public void Play()
        {
            Console.WriteLine($"effect: {name} at {transform.position}");
        }
    }

    public class Collider : Component
    {
    }

    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text;
    }
}
