// Stand-in for the Unity engine's plain values and static services: vectors, colours, Mathf,
// Random, Screen, Time, Input, Application, PlayerPrefs (in memory), Debug (written to
// Engine.log), WWW and the attributes the scripts carry.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized { get { return magnitude > 0 ? this / magnitude : zero; } }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Quaternion {
        public Vector3 eulerAngles;

        /// <summary>
        /// Unity's Quaternion.Euler builds a rotation, and its eulerAngles reads back in the range
        /// 0 to 360. This stub keeps the given angles as they are, so Euler of (0, 0, -90) reads
        /// back -90 rather than 270.
        /// </summary>
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
        public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
        public static Color operator *(Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
        public static Color Lerp(Color a, Color b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
    }

    public struct Color32 {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
    }

    public static class Random {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }
        // The integer form excludes max; the float form includes it.
        public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    // A phone held upright.
    public static class Screen {
        public static int width = 1125;
        public static int height = 2436;
        public static float dpi = 480f;
    }

    public static class Time {
        public const float fixedDeltaTime = 0.02f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input {
        // True in the frame after the host delivers the key's release.
        public static bool GetKeyUp(KeyCode key) { return Engine.keysUp.Contains(key); }
    }

    public enum RuntimePlatform { LinuxEditor, Android, IPhonePlayer }

    public static class Application {
        // The stand-in host plays the editor's play mode; a test may set another platform.
        public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;

        /// <summary>
        /// Unity opens the link in a browser or store app. This stub only writes "open " plus the
        /// link to the log, which the tests then search for.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("open " + url); }

        public static void Quit() {
            Debug.Log("quit");
            Engine.quit = true;
        }
    }

    public static class PlayerPrefs {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Debug {
        /// <summary>
        /// A null message throws here on ToString, whereas Unity logs "Null".
        /// </summary>
        public static void Log(object message) { Engine.log.Add(message.ToString()); }
        public static void LogError(object message) { Engine.log.Add("error: " + message); }
    }

    // A finished web request; the store stand-in answers with one.
    public class WWW {
        public readonly string text;

        /// <summary>
        /// Unity's WWW takes a URL and fetches it. Here the argument is the response body itself,
        /// handed back unchanged in text.
        /// </summary>
        public WWW(string text) { this.text = text; }
    }

    public class WaitForSeconds {
        public readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute {
    }

    public class RequireComponent : Attribute {
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement {
}

namespace UnityEngine.Networking {
}
