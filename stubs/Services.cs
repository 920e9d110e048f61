// Stand-in for the Unity engine: screen, input, log, application, PlayerPrefs, GUI, Gizmos and
// ScreenCapture. Input's setters and GUI.labels are stand-in-only members a host uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public enum KeyCode
    {
        None,
        S
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// One finger at most. A began or moved touch is stationary on later frames; an ended one is
    /// gone after its frame. A pressed key is down for the next frame only.
    /// </summary>
    public static class Input
    {
        private static readonly List<Touch> currentTouches = new List<Touch>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Touch[] touches => currentTouches.ToArray();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        public static void SetTouch(float x, TouchPhase phase)
        {
            currentTouches.Clear();
            currentTouches.Add(new Touch { position = new Vector2(x, Screen.height / 2f), phase = phase });
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void Reset()
        {
            keysDown.Clear();
            currentTouches.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            currentTouches.RemoveAll(touch => touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
            for (var i = 0; i < currentTouches.Count; i++)
            {
                currentTouches[i] = new Touch { position = currentTouches[i].position, phase = TouchPhase.Stationary };
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Stand-in only: set by Quit, so the host can end the program.
        /// </summary>
        public static bool quitRequested { get; set; }

        public static void OpenURL(string url)
        {
            Console.WriteLine("open url: " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    /// <summary>
    /// Kept in a text file, one "key=value" a line, written on every change. The file is
    /// PLAYERPREFS_FILE if set, else PlayerPrefs.txt in the user's application data folder;
    /// setting <see cref="path"/> loads another file.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string filePath;

        public static string path
        {
            get
            {
                if (filePath == null)
                {
                    path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ??
                           Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ball-game", "PlayerPrefs.txt");
                }
                return filePath;
            }
            set
            {
                filePath = value;
                values.Clear();
                if (File.Exists(value))
                {
                    foreach (var line in File.ReadAllLines(value))
                    {
                        var split = line.IndexOf('=');
                        values[line.Substring(0, split)] = line.Substring(split + 1);
                    }
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Get(key, out var value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        private static bool Get(string key, out string value)
        {
            _ = path;
            return values.TryGetValue(key, out value);
        }

        private static void Set(string key, string value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            values[key] = value;
            var lines = new List<string>();
            foreach (var pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(path, lines);
        }
    }

    public enum TextAnchor
    {
        UpperLeft
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Stand-in only: the labels drawn in the last frame.
        /// </summary>
        public static readonly List<string> labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style)
        {
            labels.Add(text);
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Nothing is rendered, so the file is a blank 1x1 PNG placeholder.
        /// </summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(filename, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));
        }
    }
}
