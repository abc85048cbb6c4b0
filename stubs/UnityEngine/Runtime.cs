// Plain stand-in for the Unity engine, not the engine itself: values, time, input, screen,
// application, file loading, log and random numbers as the game's scripts use them.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    /// <summary>Keeps x, y, z and w as they are given, normalized or not.</summary>
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public static class Time
    {
        public static float timeScale = 1;
        internal static float frameTime;

        public static float deltaTime => frameTime * timeScale;
    }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        /// <summary>The touches that the host feeds for the next frame.</summary>
        public static readonly List<Touch> touches = new List<Touch>();

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Screen
    {
        public static ScreenOrientation orientation;
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string dataPath, persistentDataPath;

        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    /// <summary>Reads the file that the address names at once; jar:file://PACKAGE!/ENTRY is ENTRY
    /// inside the folder PACKAGE. A missing file gives empty bytes, as an error does in Unity.</summary>
    public class WWW
    {
        public readonly bool isDone = true;
        public readonly byte[] bytes;

        public WWW(string url)
        {
            string path = url.Replace("jar:file://", "").Replace("file://", "").Replace("!/", "/");
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to, not including, max.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }
}
