// Stand-in for the Unity engine: the frame loop and the host's part (scenes, prefabs, input), with
// Time, Input, Screen, Camera, Resources and Application. It is not Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Call
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Call> invokes = new List<Call>();
        static readonly List<KeyValuePair<GameObject, float>> destroys = new List<KeyValuePair<GameObject, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string nextLevel;

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Drops the scene's objects and builds the named one.
        public static void Load(string name)
        {
            foreach (GameObject o in objects.ToArray())
            {
                DestroyNow(o);
            }
            invokes.Clear();
            destroys.Clear();
            iTween.Clear();
            nextLevel = null;
            Application.loadedLevelName = name;
            scenes[name]();
        }

        // One frame: Awake then Start for new behaviours, Update, tweens, due Invokes, delayed
        // Destroys, then a level load asked for during the frame.
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            // Awake waits for the next Step here and runs only for active, enabled scripts, all
            // Awakes before any Start; Unity runs Awake when the object is created or loaded, even
            // if the script is disabled.
            List<MonoBehaviour> ready = behaviours.FindAll(b => !b.started && b.isActiveAndEnabled);
            ready.ForEach(b => b.started = true);
            ready.ForEach(b => Run(b, "Awake"));
            ready.ForEach(b => Run(b, "Start"));
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                {
                    Run(b, "Update");
                }
            }
            iTween.Step(Time.deltaTime);
            List<Call> due = invokes.FindAll(c => c.due <= Time.time);
            invokes.RemoveAll(c => c.due <= Time.time);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Call c in due)
            {
                if (!c.target.destroyed)
                {
                    Run(c.target, c.method);
                }
            }
            foreach (KeyValuePair<GameObject, float> d in destroys.FindAll(d => d.Value <= Time.time))
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.down = Input.up = false;
            if (nextLevel != null)
            {
                Load(nextLevel);
            }
        }

        // Takes a GameObject out of the scene, as a prefab kept by Resources is.
        internal static void Remove(GameObject o)
        {
            objects.Remove(o);
            behaviours.RemoveAll(b => b.gameObject == o);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            invokes.Add(new Call { target = target, method = method, due = Time.time + time });
        }

        internal static void Destroy(GameObject o, float t)
        {
            destroys.Add(new KeyValuePair<GameObject, float>(o, Time.time + t));
        }

        static void DestroyNow(GameObject o)
        {
            if (o.destroyed)
            {
                return;
            }
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            Remove(o);
            foreach (GameObject child in objects.FindAll(c => c.transform.parent == o.transform))
            {
                DestroyNow(child);
            }
        }

        // Calls a script's method by name, private ones included; an exception is logged and the
        // frame goes on, as in Unity.
        static void Run(MonoBehaviour target, string method)
        {
            for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(target, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.Error.WriteLine(e.InnerException);
                    }
                    return;
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        /// <summary>
        /// Settable here so the host can move the pointer; Unity's mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition;
        internal static bool down, up;

        // The host's part: the left button goes down (or up) in the next frame.
        public static void SetButton(bool pressed)
        {
            down = pressed;
            up = !pressed;
        }

        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080x1920 screen here; Unity reports the real window or device size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (GameObject o in Engine.objects)
                {
                    Camera c = o.GetComponent<Camera>();
                    if (c != null && c.isActiveAndEnabled)
                    {
                        cameras.Add(c);
                    }
                }
                return cameras.ToArray();
            }
        }

        // Orthographic: the camera's position plus the offset from the screen's centre.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float k = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float k = Screen.height / (2 * orthographicSize);
            Vector3 c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) * k, Screen.height / 2f + (p.y - c.y) * k, p.z - c.z);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, GameObject prefab)
        {
            Engine.Remove(prefab);
            assets[path] = prefab;
        }

        // Any path not registered is missing art: a blank placeholder texture.
        public static Object Load(string path)
        {
            Object asset;
            // Unity's Resources.Load returns null for an unknown path.
            return assets.TryGetValue(path, out asset) ? asset : new Texture2D();
        }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public enum SystemLanguage { Unknown }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Unknown; } }
        public static string loadedLevelName { get; internal set; }

        // The load happens at the end of the frame.
        public static void LoadLevel(string name)
        {
            Engine.nextLevel = name;
        }
    }
}
