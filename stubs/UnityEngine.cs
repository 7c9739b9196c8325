// Stand-in for the Unity engine, which can't be had here: only the members that the game's scripts call,
// and Host, which does the player loop's part (calls Start and Update, runs coroutines in game time).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        private readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() where T : Component => (T)gameObject.GetComponent(typeof(T));
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            Host.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Host.Routines.Remove(routine);
    }

    public class Coroutine
    {
        internal readonly IEnumerator Routine;
        internal float WakeTime;

        internal Coroutine(IEnumerator routine) => Routine = routine;
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    // The player loop: the host loads a scene's behaviours, then advances game time frame by frame.
    public static class Host
    {
        internal static readonly List<Coroutine> Routines = new List<Coroutine>();
        private static MonoBehaviour[] behaviours = new MonoBehaviour[0];
        private static float time;

        // Whether a routine still waits for a frame.
        public static bool Waiting => Routines.Count > 0;

        // Drops the last scene's routines and calls each behaviour's Start.
        public static void Load(params MonoBehaviour[] scene)
        {
            Routines.Clear();
            behaviours = scene;
            foreach (MonoBehaviour behaviour in scene)
                Call(behaviour, "Start");
        }

        public static void Frame(float seconds)
        {
            time += seconds;
            foreach (MonoBehaviour behaviour in behaviours)
                Call(behaviour, "Update");
            foreach (Coroutine coroutine in Routines.ToArray())
                if (coroutine.WakeTime <= time && Routines.Contains(coroutine))
                    Resume(coroutine);
        }

        internal static void Resume(Coroutine coroutine)
        {
            Routines.Remove(coroutine);
            if (!coroutine.Routine.MoveNext())
                return;
            coroutine.WakeTime = time + (coroutine.Routine.Current is WaitForSeconds wait ? wait.Seconds : 0);
            Routines.Add(coroutine);
        }

        private static void Call(MonoBehaviour behaviour, string method) =>
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
    }

    public class Sprite
    {
        public string name;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioClip
    {
        public string name;
    }

    // There is no sound device here: Play writes which clip plays.
    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => Console.WriteLine("Sound: " + clip?.name);
    }

    public struct Color
    {
        public float r, g, b;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
        }
    }

    public static class Resources
    {
        // One sprite per file in the build's Resources/<path> folder, named by the file name.
        public static T[] LoadAll<T>(string path) where T : Sprite, new() =>
            Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path))
                .Select(file => new T { name = Path.GetFileNameWithoutExtension(file) }).ToArray();
    }

    public static class Application
    {
        public static string persistentDataPath = AppContext.BaseDirectory;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        // max is excluded.
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }
}

namespace UnityEngine.UI
{
    public class Text
    {
        public string text;
        public Color color;
        public bool enabled = true;
    }

    public class Button
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    // The scripts only import this namespace.
    public static class SceneManager
    {
    }
}
