// Stand-in for the Unity engine's runtime services (UnityEngine): log, time, input, application,
// screen and saved preferences. Input and the application's requests are fed and read by the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public enum KeyCode
    {
        Escape
    }

    /// <summary>The host presses keys (down for one frame) and moves the one pointer of the touch screen.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool Pointer { get; set; }

        public static void PressKey(KeyCode key) => KeysDown.Add(key);
        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && Pointer;
    }

    /// <summary>Quit and OpenURL are recorded and printed; Quit tells the host to end its loop.</summary>
    public static class Application
    {
        public static bool QuitRequested { get; private set; }
        public static List<string> OpenedUrls { get; } = new List<string>();

        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("[Application] Open URL " + url);
            OpenedUrls.Add(url);
        }

        internal static void Reset()
        {
            QuitRequested = false;
            OpenedUrls.Clear();
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
        public static float dpi => 160f;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>Preferences kept in a text file (key=value a line), written on every change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _path = "playerprefs.txt";

        public static string FilePath
        {
            get => _path;
            set
            {
                _path = value;
                _values = null;
            }
        }

        private static Dictionary<string, string> Values => _values ??= File.Exists(_path)
            ? File.ReadAllLines(_path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static float GetFloat(string key, float defaultValue) =>
            Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        private static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(_path, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditModeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute
    {
    }
}

namespace UnityEngine.Assertions
{
    // Imported by the game, never used: keeps the namespace.
    public static class Assert
    {
    }
}

namespace UnityEngine.SceneManagement
{
    // Imported by the game, never used: keeps the namespace.
    public static class SceneManager
    {
    }
}
