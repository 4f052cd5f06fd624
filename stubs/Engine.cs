// Stand-in for the Unity player: the frame loop, time, input, coroutines and scene loading that
// the start (host/) drives, 60 frames a game second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 1f / 60;
        public static List<GameObject> objects = new List<GameObject>();
        public static List<string> labels = new List<string>();
        public static bool quit;
        internal static HashSet<Object> kept = new HashSet<Object>();
        static List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
        }

        public static void Reset()
        {
            objects.Clear();
            kept.Clear();
            routines.Clear();
            SceneManager.scenes.Clear();
            quit = false;
            Time.timeScale = 1;
        }

        // A scene asked for during the frame is loaded at its end, and its objects started.
        public static void Frame()
        {
            Time.frameScale = Time.timeScale;
            StartNew();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
            {
                Send(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!Alive(routine.owner))
                    routines.Remove(routine);
                else if (routine.owner.gameObject.activeSelf && Time.now >= routine.resumeAt)
                    Step(routine);
            }
            labels.Clear();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
            {
                Send(behaviour, "OnGUI");
            }
            Time.now += Time.deltaTime;
            Input.touches = new Touch[0];
            Input.lastKeys = new List<KeyCode>(Input.keys);
            Input.keys.Clear();
            while (SceneManager.LoadPending())
            {
                StartNew();
            }
        }

        static void StartNew()
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => Alive(b) && b.gameObject.activeSelf);
        }

        static bool Alive(Component component)
        {
            return !component.destroyed && !component.gameObject.destroyed;
        }

        // Calls a message such as Update, private or public, as Unity does; an exception is logged.
        internal static void Send(Component component, string message)
        {
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(component, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps)
        {
            Step(new Routine { owner = owner, steps = steps });
        }

        static void Step(Routine routine)
        {
            bool more;
            try
            {
                more = routine.steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.resumeAt = Time.now + (wait != null ? wait.seconds : 0);
            if (!routines.Contains(routine))
                routines.Add(routine);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float timeScale = 1;
        internal static double now;
        internal static double levelLoadTime;
        internal static float frameScale = 1;

        // As in Unity, the frame's time is scaled by the timeScale that held when the frame began.
        public static float deltaTime
        {
            // Every frame counts as exactly 1/60 second before scaling, whatever its real length;
            // Unity measures the real frame instead.
            get { return Engine.frameTime * frameScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return Engine.frameTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(now - levelLoadTime); }
        }
    }

    public enum KeyCode
    {
        Escape,
        F1
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Ended
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    // The start sets the touches and keys of the next frame; they last that frame only. A key set
    // in consecutive frames is held: it goes down in the first of them only.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static List<KeyCode> keys = new List<KeyCode>();
        internal static List<KeyCode> lastKeys = new List<KeyCode>();

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !lastKeys.Contains(key);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static Scene active;
        static int pending = -1;

        // The start registers the scenes in build order, each with the method that builds it.
        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static void LoadScene(string sceneName)
        {
            // A name that was never added gives index -1, which leaves no load pending, so nothing
            // happens; Unity logs an error instead.
            LoadScene(scenes.FindIndex(s => s.Key == sceneName));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        internal static bool LoadPending()
        {
            if (pending < 0)
                return false;
            foreach (GameObject o in Engine.objects.Where(o => !Engine.kept.Contains(o)))
            {
                o.destroyed = true;
                o.SendMessage("OnDestroy");
            }
            Engine.objects.RemoveAll(o => o.destroyed);
            active = new Scene { name = scenes[pending].Key, buildIndex = pending };
            Time.levelLoadTime = Time.now;
            pending = -1;
            scenes[active.buildIndex].Value();
            return true;
        }
    }
}
