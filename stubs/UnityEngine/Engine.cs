// Stand-in for the Unity engine, not the engine: the frame loop, coroutines, scenes, time, input,
// randomness and noise. Engine is the host's side: it registers scene builders and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Frames run so far; time advances a fixed 1/60 s a frame.</summary>
        public static int frameCount { get; private set; }
        internal static double time => frameCount / 60.0;

        public static void Register(string scene, Action build) => scenes[scene] = build;

        /// <summary>Keeps the object and its children out of the scene; its copies are in it.</summary>
        public static void Prefab(GameObject root) => root.prefab = true;

        /// <summary>The components of type T on active scene objects.</summary>
        public static List<T> FindAll<T>() => Live().SelectMany(o => o.components.OfType<T>()).ToList();

        internal static IEnumerable<GameObject> Live() => objects.Where(o => o.inScene && o.activeInHierarchy);

        /// <summary>
        /// Runs frames: Start of each behaviour not yet started, FixedUpdate, Update, the coroutines that
        /// are due, then the destroys asked for during the frame.
        /// </summary>
        public static void Frame(int count = 1)
        {
            for (int n = 0; n < count; n++)
            {
                frameCount++;
                List<MonoBehaviour> behaviours = FindAll<MonoBehaviour>();
                foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
                {
                    b.started = true;
                    Call(b, "Start");
                }
                behaviours.ForEach(b => Call(b, "FixedUpdate"));
                behaviours.ForEach(b => Call(b, "Update"));
                foreach (Routine routine in routines.ToList())
                {
                    if (routine.owner.destroyed || routine.Due && !routine.Step()) routines.Remove(routine);
                }
                doomed.ToList().ForEach(o => o.Kill());
                doomed.Clear();
            }
        }

        internal static void Call(Component target, string method, params object[] args)
        {
            (Type, string) key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo info))
            {
                methods[key] = info = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (info != null && !target.destroyed && target.gameObject.activeInHierarchy)
            {
                info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : args, null);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner, body = routine };
            if (r.Step()) routines.Add(r);
        }

        internal static void LoadScene(string scene)
        {
            objects.ToList().ForEach(o => o.Kill());
            doomed.Clear();
            routines.Clear();
            scenes[scene]();
        }

        class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            int frame;
            double resumeAt;

            internal bool Due => frameCount > frame && time >= resumeAt - 1e-9;

            internal bool Step()
            {
                if (!body.MoveNext()) return false;
                frame = frameCount;
                resumeAt = body.Current is WaitForSeconds wait ? time + wait.seconds : 0;
                return true;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60;
    }

    public static class Application
    {
        static string path = Path.Combine(Directory.GetCurrentDirectory(), "persistentData");

        /// <summary>The host may set it; like the engine's, it exists once asked for.</summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(path).FullName;
            set => path = value;
        }

        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode { LeftShift = 304 }

    /// <summary>The host sets the state; a button is down or up only in the next frame run.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly int[] downFrame = new int[3], upFrame = new int[3];

        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButtonDown(int button) => downFrame[button] == Engine.frameCount;
        public static bool GetMouseButtonUp(int button) => upFrame[button] == Engine.frameCount;
        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static void SetMouseButton(int button, bool pressed) => (pressed ? downFrame : upFrame)[button] = Engine.frameCount + 1;

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key);
            else keys.Remove(key);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>Max excluded; max at or below min gives min.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (max - min) * random.Next(0x1000001) / 0x1000000;
    }

    public static class Mathf
    {
        static readonly int[] permutation = Permutation();

        static int[] Permutation()
        {
            System.Random random = new System.Random(0);
            int[] p = Enumerable.Range(0, 256).OrderBy(_ => random.Next()).ToArray();
            return p.Concat(p).ToArray();
        }

        /// <summary>2D gradient noise in 0..1, smooth, the same for the same input.</summary>
        public static float PerlinNoise(float x, float y)
        {
            int xi = (int)Math.Floor(x) & 255, yi = (int)Math.Floor(y) & 255;
            float xf = x - (float)Math.Floor(x), yf = y - (float)Math.Floor(y);
            float u = Fade(xf), v = Fade(yf);
            int a = permutation[xi] + yi, b = permutation[xi + 1] + yi;
            float bottom = Lerp(Gradient(permutation[a], xf, yf), Gradient(permutation[b], xf - 1, yf), u);
            float top = Lerp(Gradient(permutation[a + 1], xf, yf - 1), Gradient(permutation[b + 1], xf - 1, yf - 1), u);
            return Math.Clamp((Lerp(bottom, top, v) + 1) / 2, 0f, 1f);
        }

        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
        static float Lerp(float a, float b, float t) => a + t * (b - a);
        static float Gradient(int hash, float x, float y) => ((hash & 1) == 0 ? x : -x) + ((hash & 2) == 0 ? y : -y);

        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys the scene's objects and builds the named scene with the host's builder.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
