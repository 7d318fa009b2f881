// Stand-in for the Unity engine (not rebuilt): the host-facing frame loop, reset and prefab placeholder filling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(int frame, Action action)> s_scheduled = new List<(int, Action)>();

        // Exceptions thrown by game code inside engine calls (lifecycle, coroutines, scheduled actions); they are logged and recorded, not rethrown.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        // Runs action at the start of the frame that is `frames` frames (at least 1) from now.
        public static void After(int frames, Action action)
        {
            s_scheduled.Add((Time.frameCount + Math.Max(1, frames), action));
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static bool Live(MonoBehaviour mb) => !mb.m_destroyed && mb.gameObject.activeInHierarchy;

        // One frame: time advances, answers of web requests arrive, scheduled actions run,
        // then Start (new behaviours), Update, coroutines, LateUpdate.
        public static void Frame()
        {
            Time.Advance();
            WWW.DeliverPending();
            var due = s_scheduled.FindAll(s => s.frame <= Time.frameCount);
            s_scheduled.RemoveAll(s => s.frame <= Time.frameCount);
            foreach (var s in due)
            {
                try { s.action(); }
                catch (Exception e) { Report(e); }
            }
            List<MonoBehaviour> all = Behaviours();
            foreach (MonoBehaviour mb in all)
                if (Live(mb) && mb.enabled && mb.m_awoken) mb.StartIfNeeded();
            foreach (MonoBehaviour mb in all)
                if (Live(mb) && mb.enabled && mb.m_started) mb.Call("Update");
            foreach (MonoBehaviour mb in all)
                if (Live(mb)) mb.StepCoroutines();
            foreach (MonoBehaviour mb in all)
                if (Live(mb) && mb.enabled && mb.m_started) mb.Call("LateUpdate");
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        // Runs frames until cond holds (checked before each frame); false if maxFrames ran out first.
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        // The application going to / coming back from the background.
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (Live(mb)) mb.Call("OnApplicationPause", paused);
        }

        // Destroys every object and puts time, random, scheduled actions and the service stand-ins
        // back to their start. PlayerPrefs and WWW.ServerAddress are left as they are.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.m_destroyed && go.transform.parent == null) go.DestroyInternal();
            objects.Clear();
            s_scheduled.Clear();
            Time.Reset();
            Random.InitState(Random.DefaultSeed);
            WWW.ResetPending();
            Social.ResetState();
            GoogleMobileAds.Api.MobileAds.ResetState();
            UnityEngine.Advertisements.Advertisement.ResetState();
            GooglePlayGames.PlayGamesPlatform.ResetState();
            ANMusic.ANAMusic.ResetState();
            Exceptions.Clear();
        }

        // Plays a prefab's part: every null public or [SerializeField] field of type GameObject,
        // a Component type, an array or a List of those, gets blank objects: a child GameObject
        // named after the field holding a component of the field's type (arrays/lists get arraySize).
        public static void FillSerializedFields(Component c, int arraySize = 5)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(c);
                    if (Fillable(ft))
                    {
                        if (value == null || (value is Object o && o == null)) f.SetValue(c, Blank(ft, f.Name, c.transform));
                    }
                    else if (ft.IsArray && ft.GetArrayRank() == 1 && Fillable(ft.GetElementType()))
                    {
                        if (value == null || ((Array)value).Length == 0)
                        {
                            Array arr = Array.CreateInstance(ft.GetElementType(), arraySize);
                            for (int i = 0; i < arraySize; i++) arr.SetValue(Blank(ft.GetElementType(), f.Name + "[" + i + "]", c.transform), i);
                            f.SetValue(c, arr);
                        }
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Fillable(ft.GetGenericArguments()[0]))
                    {
                        if (value == null || ((IList)value).Count == 0)
                        {
                            var list = (IList)(value ?? Activator.CreateInstance(ft));
                            for (int i = 0; i < arraySize; i++) list.Add(Blank(ft.GetGenericArguments()[0], f.Name + "[" + i + "]", c.transform));
                            f.SetValue(c, list);
                        }
                    }
                }
        }

        static bool Fillable(Type t) => t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);

        static object Blank(Type t, string name, Transform parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent);
            if (t == typeof(GameObject)) return go;
            return go.AddComponent(t);
        }

        // Instantiates a blank "prefab": an inactive object gets T and its serialized fields filled,
        // then is activated, so Awake sees the fields set (as with a real prefab).
        public static T Spawn<T>(string name = null, int arraySize = 5) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.SetActive(false);
            T c = go.AddComponent<T>();
            FillSerializedFields(c, arraySize);
            go.SetActive(true);
            return c;
        }
    }

    public static class Time
    {
        internal const double FrameSeconds = 1.0 / 30.0;
        internal static double s_time, s_realtime;

        public static int frameCount { get; private set; }
        public static float deltaTime => (float)FrameSeconds;
        public static float unscaledDeltaTime => (float)FrameSeconds;
        public static float time => (float)s_time;
        public static float realtimeSinceStartup => (float)s_realtime;

        internal static void Advance()
        {
            frameCount++;
            s_time += FrameSeconds;
            s_realtime += FrameSeconds;
        }

        internal static void Reset()
        {
            frameCount = 0;
            s_time = s_realtime = 0;
        }
    }
}
