// Stand-in for the Unity engine, not the engine: the host's part. It registers scenes, runs frames
// of a fixed length, presses keys and resets everything for tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs the game loop by hand for the console host. A scene loads by running its registered
    /// builder, after which Sync brings each behaviour's Awake, OnEnable and OnDisable in line with
    /// its object's activity. Each Frame advances time by a fixed step, sends trigger enters, Start
    /// and Update through reflection, and resumes coroutines that are due. Only then does it carry
    /// out queued destroys and a requested load, repeating until neither remains. Roots marked kept
    /// survive a load, and Reset clears everything for a fresh run.
    /// </summary>
    public static class Engine
    {
        public const float FrameLength = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static Scene activeScene = new Scene("", -1);
        internal static double time;
        internal static double realtime;
        internal static int frame;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mouseButtons = new HashSet<int>();

        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        private static string sceneToLoad;
        private static bool laying;

        /// <summary>
        /// Registers a scene in build order; its action lays out what the scene file would hold.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        public static void PressMouse(int button)
        {
            mouseButtons.Add(button);
        }

        /// <summary>
        /// One frame: trigger enters, Start, Update, coroutines, then destroys and a scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            // Every frame is a fixed 0.02 s, scaled by timeScale. In Unity, by contrast, deltaTime
            // measures the real time the frame took.
            Time.unscaledDeltaTime = FrameLength;
            Time.deltaTime = FrameLength * Time.timeScale;
            realtime += Time.unscaledDeltaTime;
            time += Time.deltaTime;

            // This stub sends only enters between box colliders, once per frame before Start, and
            // needs no Rigidbody2D. Unity sends them from its physics step, also sends stay and
            // exit, and requires a Rigidbody2D on one of the pair.
            Triggers();
            foreach (MonoBehaviour behaviour in Live().Where(b => !b.started).ToList())
            {
                if (behaviour.live && behaviour.enabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Live().Where(b => b.started).ToList())
            {
                if (behaviour.live && behaviour.enabled)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine routine in coroutines.ToList())
            {
                if (!routine.done && routine.frame < frame && (routine.real ? realtime : time) + 1e-9 >= routine.until)
                {
                    Step(routine);
                }
            }
            coroutines.RemoveAll(c => c.done);

            while (toDestroy.Count > 0 || sceneToLoad != null)
            {
                DestroyNow(toDestroy.ToList());
                toDestroy.Clear();
                if (sceneToLoad != null)
                {
                    Load();
                }
            }
            keys.Clear();
            mouseButtons.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameLength); i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// Destroys every object and forgets scenes, PlayerPrefs, input and the time scale.
        /// </summary>
        public static void Reset()
        {
            DestroyNow(objects.ToList());
            SceneManager.Forget();
            scenes.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            touching.Clear();
            keys.Clear();
            mouseButtons.Clear();
            PlayerPrefs.DeleteAll();
            sceneToLoad = null;
            activeScene = new Scene("", -1);
            Time.timeScale = 1f;
            Application.quitRequested = false;
        }

        internal static void RequestLoad(string name)
        {
            sceneToLoad = name;
        }

        internal static string SceneName(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < scenes.Count ? scenes[buildIndex].name : null;
        }

        private static void Load()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            DestroyNow(objects.Where(o => !Root(o).kept).ToList());
            int index = scenes.FindIndex(s => s.name == name);
            activeScene = new Scene(name, index);
            laying = true;
            try
            {
                if (index >= 0)
                {
                    scenes[index].build();
                }
            }
            finally
            {
                laying = false;
            }
            foreach (GameObject o in objects.ToList())
            {
                foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>().ToList())
                {
                    Sync(behaviour);
                }
            }
            SceneManager.RaiseLoaded(activeScene);
        }

        private static GameObject Root(GameObject o)
        {
            return o.transform.parent == null ? o : Root(o.transform.parent.gameObject);
        }

        private static bool IsUnder(GameObject o, GameObject root)
        {
            return o == root || (o.transform.parent != null && IsUnder(o.transform.parent.gameObject, root));
        }

        internal static void Keep(Object obj)
        {
            Root(obj as GameObject ?? ((Component)obj).gameObject).kept = true;
        }

        internal static void Destroy(Object obj)
        {
            toDestroy.Add(obj);
        }

        private static void DestroyNow(IEnumerable<Object> targets)
        {
            foreach (Object target in targets)
            {
                if (target is Component component)
                {
                    component.gameObject.components.Remove(component);
                    Disable(component);
                    continue;
                }
                foreach (GameObject o in objects.Where(o => IsUnder(o, (GameObject)target)).ToList())
                {
                    objects.Remove(o);
                    o.components.ForEach(Disable);
                    o.destroyed = true;
                }
            }
        }

        private static void Disable(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.live)
            {
                behaviour.live = false;
                StopAll(behaviour);
                Send(behaviour, "OnDisable");
            }
            component.destroyed = true;
        }

        /// <summary>
        /// Brings a behaviour's OnEnable/OnDisable state in line with its object's activity,
        /// sending Awake before the first OnEnable.
        /// </summary>
        internal static void Sync(MonoBehaviour behaviour)
        {
            if (laying || behaviour.destroyed)
            {
                return;
            }
            bool active = behaviour.gameObject.activeInHierarchy;
            if (active && !behaviour.live)
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                behaviour.live = true;
                Send(behaviour, "OnEnable");
            }
            else if (!active && behaviour.live)
            {
                behaviour.live = false;
                StopAll(behaviour);
                Send(behaviour, "OnDisable");
            }
        }

        internal static void Refresh(GameObject changed)
        {
            foreach (GameObject o in objects.Where(o => IsUnder(o, changed)).ToList())
            {
                foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>().ToList())
                {
                    Sync(behaviour);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Live()
        {
            return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.live);
        }

        /// <summary>
        /// Calls a message method by name, public or private; an exception is logged and the
        /// frame goes on, as in the engine.
        /// </summary>
        private static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, args));
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError((e as TargetInvocationException)?.InnerException ?? e);
            }
        }

        private static void Triggers()
        {
            List<BoxCollider2D> colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<BoxCollider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j].transform.position, colliders[j].size))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            HashSet<(BoxCollider2D, BoxCollider2D)> before = touching;
            touching = now;
            foreach ((BoxCollider2D a, BoxCollider2D b) in now.Where(pair => !before.Contains(pair)).ToList())
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        private static void Enter(BoxCollider2D self, BoxCollider2D other)
        {
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.live)
                {
                    Send(behaviour, "OnTriggerEnter2D", other);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void StopAll(MonoBehaviour owner)
        {
            coroutines.Where(c => c.owner == owner).ToList().ForEach(c => c.done = true);
        }

        /// <summary>
        /// Runs a routine up to its next yield and notes when it may resume.
        /// </summary>
        private static void Step(Coroutine coroutine)
        {
            bool more = false;
            Guard(() => more = coroutine.routine.MoveNext());
            coroutine.done |= !more;
            coroutine.frame = frame;
            coroutine.real = coroutine.routine.Current is WaitForSecondsRealtime;
            // Any yield other than these two waits a single frame. Unlike Unity, a yielded
            // Coroutine is not waited on until it finishes.
            coroutine.until = coroutine.routine.Current switch
            {
                WaitForSeconds wait => time + wait.seconds,
                WaitForSecondsRealtime wait => realtime + wait.seconds,
                _ => 0
            };
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal bool real;
        internal int frame;
        internal double until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Space = 32
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return Engine.mouseButtons.Contains(button);
        }
    }
}
