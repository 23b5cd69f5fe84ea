// Stand-in for the Unity engine's player loop, time, logging, application and scene loading, not the
// engine: it runs the game's scripts frame by frame and draws nothing. The Engine class is this
// stand-in's own: the host (a test or the example) uses it to register scenes and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static int? pendingScene;
        private static double fixedTimeOwed;
        private static int frameCount;

        /// <summary>
        /// Set by Application.Quit; no frame runs after it.
        /// </summary>
        public static bool HasQuit { get; internal set; }
        public static int ActiveScene { get; private set; } = -1;

        /// <summary>
        /// The host builds the scene's objects in build when SceneManager.LoadScene asks for this index.
        /// </summary>
        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>
        /// One frame of the given length: FixedUpdate and a physics step for each 0.02 s of scaled
        /// time, then Update, coroutines and LateUpdate.
        /// </summary>
        public static void RunFrame(float seconds = 1f / 60f)
        {
            if (HasQuit)
            {
                return;
            }
            frameCount++;
            LoadPendingScene();
            RunStarts();
            fixedTimeOwed += seconds * Time.timeScale;
            // Every owed 0.02 s gets a fixed step here, however long the frame, whereas Unity caps
            // how much time one frame may catch up by Time.maximumDeltaTime.
            while (fixedTimeOwed >= Time.fixedDeltaTime - 1e-6)
            {
                fixedTimeOwed -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics.Step();
            }
            Time.deltaTime = seconds * Time.timeScale;
            RunStarts();
            SendAll("Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                }
                else if (!coroutine.done && coroutine.startFrame != frameCount)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            SendAll("LateUpdate");
            Keyboard.current.EndFrame();
            FlushDestroyed();
            LoadPendingScene();
        }

        /// <summary>
        /// Frames of 1/60 s until the given time has passed.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60f); i++)
            {
                RunFrame();
            }
        }

        /// <summary>
        /// Destroys every object and forgets the scenes, time scale and input, for a fresh start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parent, null))
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            pendingScene = null;
            ActiveScene = -1;
            fixedTimeOwed = 0;
            HasQuit = false;
            Time.timeScale = 1f;
            Physics.Reset();
            InputAction.DisableAll();
            Keyboard.current = new Keyboard();
            Mouse.current = new Mouse();
        }

        /// <summary>
        /// Host: sets a script's field as the scene file would, private serialized ones included.
        /// </summary>
        public static void SetField(Object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

        internal static void RequestScene(int buildIndex) => pendingScene = buildIndex;

        private static void LoadPendingScene()
        {
            if (pendingScene == null)
            {
                return;
            }
            int index = pendingScene.Value;
            pendingScene = null;
            if (!scenes.TryGetValue(index, out Action build))
            {
                Debug.LogError($"Scene with build index {index} couldn't be loaded: it is not registered.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parent, null) && !go.keptOnLoad)
                {
                    Destroy(go);
                }
            }
            FlushDestroyed();
            ActiveScene = index;
            build();
        }

        internal static void Awaken(Behaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled)
            {
                Send(behaviour, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is Behaviour behaviour)
                {
                    if (nowActive)
                    {
                        Awaken(behaviour);
                    }
                    else if (behaviour.awoken && behaviour.enabled)
                    {
                        Send(behaviour, "OnDisable");
                    }
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivationChanged(child.gameObject, nowActive);
                }
            }
        }

        /// <summary>
        /// Calls a message method found by name on the script's class or its base classes, private
        /// ones included; an exception is logged and the caller goes on.
        /// </summary>
        internal static void Send(Behaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; type != null && method == null; type = type.BaseType)
                {
                    foreach (MethodInfo candidate in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == message && candidate.GetParameters().Length == args.Length)
                        {
                            method = candidate;
                        }
                    }
                }
                messages[key] = method;
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (Component component in go.components.ToArray())
            {
                if (component is Behaviour behaviour && behaviour.awoken && !behaviour.destroyed)
                {
                    Send(behaviour, message, arg);
                }
            }
        }

        private static void SendAll(string message)
        {
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, message);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (Behaviour behaviour in LiveBehaviours())
            {
                if (!behaviour.started && behaviour.awoken && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        private static List<Behaviour> LiveBehaviours()
        {
            var found = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (component is Behaviour behaviour)
                        {
                            found.Add(behaviour);
                        }
                    }
                }
            }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, startFrame = frameCount };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            try
            {
                // The yielded value is not read, so every coroutine resumes each frame after
                // Update; Unity waits out WaitForSeconds, WaitForFixedUpdate and other yield
                // instructions.
                coroutine.done = !coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                coroutine.done = true;
                Debug.LogException(e);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        private static void FlushDestroyed()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                bool wasActive = go.activeInHierarchy;
                foreach (Component component in go.components.ToArray())
                {
                    EndComponent(component, wasActive);
                }
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component component && !(component is Transform))
            {
                EndComponent(component, component.gameObject.activeInHierarchy);
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        private static void EndComponent(Component component, bool wasActive)
        {
            if (component is Behaviour behaviour && behaviour.awoken)
            {
                if (wasActive && behaviour.enabled)
                {
                    Send(behaviour, "OnDisable");
                }
                Send(behaviour, "OnDestroy");
            }
            component.destroyed = true;
        }
    }

    public static class Time
    {
        /// <summary>
        /// The frame's length times timeScale; the fixed step inside FixedUpdate and physics messages.
        /// </summary>
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is read-only here, whereas Unity lets scripts set it, with 0.02 s as its default.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// Prints to the console; drawing does nothing.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// This prints only the exception's type and message, while Unity's log also holds its
        /// stack trace.
        /// </summary>
        public static void LogException(Exception exception) => Console.WriteLine($"Exception: {exception.GetType().Name}: {exception.Message}");

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Application
    {
        /// <summary>
        /// Ends the host's run: no frame runs after it.
        /// </summary>
        public static void Quit() => Engine.HasQuit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame (or before the next one), destroys the scene's objects but those
        /// kept by DontDestroyOnLoad, then builds the scene the host registered under this index.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };
    }
}
