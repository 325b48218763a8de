// Stand-in for the Unity engine: the frame loop that the host runs, time, coroutines, scenes,
// the gamepad, the log and the few components the scripts only hold (Animator, Text, Canvas).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it runs frames and sets everything back between runs.
    /// </summary>
    public static class Host
    {
        public const float FrameStep = 0.02f;

        /// <summary>
        /// One frame: finished loads, Start, FixedUpdate and the physics step (not at a timeScale of 0), Update, then coroutines.
        /// </summary>
        public static void Step()
        {
            Time.Frame++;
            SceneManager.FinishLoads();
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.Now += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Live())
            {
                if (behaviour.IsLive && MonoBehaviour.Started.Add(behaviour))
                {
                    behaviour.Send("Start");
                }
            }
            if (Time.timeScale > 0)
            {
                SendAll("FixedUpdate");
                Physics2D.Simulate(Time.deltaTime);
            }
            SendAll("Update");
            foreach (Coroutine coroutine in Coroutine.Running.ToArray())
            {
                if (Coroutine.Running.Contains(coroutine) && coroutine.IsReady)
                {
                    coroutine.Resume();
                }
            }
            Input.Pressed.Clear();
        }

        /// <summary>
        /// Runs frames for the given seconds of real time.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameStep); i++)
            {
                Step();
            }
        }

        public static void Reset()
        {
            GameObject.All.Clear();
            MonoBehaviour.Awoken.Clear();
            MonoBehaviour.Started.Clear();
            Coroutine.Running.Clear();
            SceneManager.Loading.Clear();
            Input.Axes.Clear();
            Input.Pressed.Clear();
            Physics2D.Reset();
            Time.timeScale = 1;
            Time.Now = 0;
            Application.Reset();
        }

        static MonoBehaviour[] Live()
        {
            return Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
        }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in Live())
            {
                if (behaviour.IsLive)
                {
                    behaviour.Send(message);
                }
            }
        }
    }

    public static class Time
    {
        internal static double Now;
        internal static int Frame;

        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>
    /// Gamepad stand-in: the host sets axes and presses buttons by name; a press is down for one frame.
    /// </summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> Pressed = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            float value;
            return Axes.TryGetValue(axisName, out value) ? value : 0;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Pressed.Contains(buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            Axes[axisName] = value;
        }

        public static void PressButton(string buttonName)
        {
            Pressed.Add(buttonName);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            if (quitting != null)
            {
                quitting();
            }
        }

        internal static void Reset()
        {
            quitting = null;
        }
    }

    /// <summary>
    /// A running routine; it waits for the next frame, for scaled seconds or for a load, as its last yield says.
    /// </summary>
    public class Coroutine
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        readonly MonoBehaviour _Owner;
        readonly IEnumerator _Routine;
        int _YieldFrame;
        double _YieldTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _Owner = owner;
            _Routine = routine;
        }

        internal bool IsReady
        {
            get
            {
                if (_Owner.gameObject.Destroyed)
                {
                    Running.Remove(this);
                    return false;
                }
                if (_Routine.Current is WaitForSeconds)
                {
                    return Time.Now >= _YieldTime + ((WaitForSeconds)_Routine.Current).Seconds - 1e-6;
                }
                if (_Routine.Current is AsyncOperation)
                {
                    return ((AsyncOperation)_Routine.Current).isDone;
                }
                return _YieldFrame < Time.Frame;
            }
        }

        internal void Resume()
        {
            _YieldFrame = Time.Frame;
            _YieldTime = Time.Now;
            if (!_Routine.MoveNext())
            {
                Running.Remove(this);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        internal string Scene;

        public bool isDone { get; internal set; }
    }

    /// <summary>
    /// Keeps the bools it is given; it animates nothing.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> _Bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            _Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return _Bools.ContainsKey(name) && _Bools[name];
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class PropertyAttribute : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds its string; nothing is drawn.
    /// </summary>
    public class Text : Behaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes are built by the actions that the host registers under their names.
    /// </summary>
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> _Scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> Loading = new List<AsyncOperation>();

        public static void Register(string sceneName, Action build)
        {
            _Scenes[sceneName] = build;
        }

        /// <summary>
        /// Destroys what DontDestroyOnLoad does not keep, then builds the scene.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject gameObject in GameObject.All.Where(g => !g.Kept).ToArray())
            {
                gameObject.Remove();
            }
            _Scenes[sceneName]();
        }

        /// <summary>
        /// The load is done on the next frame; a name that is not registered logs an error and gives null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!_Scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered");
                return null;
            }
            AsyncOperation operation = new AsyncOperation { Scene = sceneName };
            Loading.Add(operation);
            return operation;
        }

        internal static void FinishLoads()
        {
            foreach (AsyncOperation operation in Loading.ToArray())
            {
                Loading.Remove(operation);
                LoadScene(operation.Scene);
                operation.isDone = true;
            }
        }
    }
}
