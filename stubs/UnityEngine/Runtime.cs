// Plain stand-in of the Unity engine: Time on game time, Debug to stdout, Input and Screen set by the host,
// Camera.main, PlayerPrefs in a file, Application, SceneManager and QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = Engine.FixedStep;
        public static float unscaledTime;
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void LogException(Exception e)
        {
            Engine.Errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }

    public enum KeyCode { None, A, D, E, Q, W, UpArrow, DownArrow }
    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>Set by the host: the mouse position and button 0, the keys held.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseButton0;
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static bool GetMouseButton(int button) { return button == 0 && mouseButton0; }
        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static int targetFrameRate;
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) { return origin + direction * d; }
    }

    /// <summary>A perspective camera looking along its forward axis; Camera.main is the object tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }
        // Direction through a screen point, in camera space (z forward).
        Vector3 LocalDirection(Vector3 screen)
        {
            float h = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float nx = (screen.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height;
            float ny = (screen.y / Screen.height * 2 - 1) * h;
            return new Vector3(nx, ny, 1);
        }
        public Ray ScreenPointToRay(Vector3 screen)
        {
            return new Ray(transform.position, transform.rotation * LocalDirection(screen));
        }
        /// <summary>screen.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            return transform.position + transform.rotation * (LocalDirection(screen) * screen.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float h = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            float nx = l.x / l.z / (h * Screen.width / Screen.height), ny = l.y / l.z / h;
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, l.z);
        }
    }

    /// <summary>Kept in a file in the folder that UNITY_PREFS_DIR names (else the working folder), so saves outlive a run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
                if (string.IsNullOrEmpty(dir)) dir = ".";
                return Path.Combine(dir, "playerprefs.txt");
            }
        }
        static string loadedFrom;
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedFrom))
                        foreach (string line in File.ReadAllLines(loadedFrom))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
                        }
                }
                return values;
            }
        }
        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> p in Values) lines.Add(p.Key + "=" + p.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedFrom)));
            File.WriteAllLines(loadedFrom, lines);
        }
        public static int GetInt(string key, int def = 0) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : def; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static string GetString(string key, string def = "") { string v; return Values.TryGetValue(key, out v) ? v : def; }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
    }

    /// <summary>The six quality levels Unity ships with (Ultra by default); the two lowest have no pixel lights.</summary>
    public static class QualitySettings
    {
        static int level = 5;
        internal static void Reset() { level = 5; }
        public static int pixelLightCount { get { return level <= 1 ? 0 : level - 1; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Clears the scene at the end of the frame and builds the one the host registered for that index.</summary>
        public static void LoadScene(int index) { Engine.RequestScene(index); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Holds the namespace the game imports; nothing of it is called.
    internal static class Placeholder { }
}
