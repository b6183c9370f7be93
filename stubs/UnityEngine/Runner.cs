// Stand-in for the Unity engine: the player loop (the host's part of driving frames), lifecycle and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives frames as the engine's player loop does. Tick runs one frame: a pending scene load,
    /// Start for new components, Update, coroutines, LateUpdate, WaitForEndOfFrame coroutines,
    /// then due Destroys and the end of one-frame input. Exceptions thrown by game messages are logged
    /// (as the engine does) and kept in <see cref="Exceptions"/>.
    /// </summary>
    public static class Runner
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Component> pendingStart = new List<Component>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static int currentSceneIndex;
        internal static bool inFrame;
        internal static bool inEndOfFrame;

        /// <summary>Exceptions thrown by game code inside engine calls (Awake, Update, coroutines...), oldest first.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Runs one frame of the given unscaled length.</summary>
        public static void Tick(float deltaTime = 1f / 60f)
        {
            SceneManager.ProcessPendingLoad();
            Time.Advance(deltaTime);
            inFrame = true;
            try
            {
                RunPendingStarts();
                // No FixedUpdate step runs, unlike Unity, which calls FixedUpdate at a fixed
                // timestep before Update.
                foreach (Component c in components.ToArray())
                {
                    if (c.started && IsLive(c))
                    {
                        Messages.Call(c, "Update");
                    }
                }
                Coroutines.RunFramePhase();
                foreach (Component c in components.ToArray())
                {
                    if (c.started && IsLive(c))
                    {
                        Messages.Call(c, "LateUpdate");
                    }
                }
                inEndOfFrame = true;
                Coroutines.RunEndOfFramePhase();
                inEndOfFrame = false;
                RunDestroys();
            }
            finally
            {
                inFrame = false;
                inEndOfFrame = false;
                Input.EndFrame();
            }
        }

        /// <summary>Ticks frames of deltaTime for the given unscaled seconds (rounded up to whole frames).</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 0.001);
            for (int i = 0; i < frames; i++)
            {
                Tick(deltaTime);
            }
        }

        /// <summary>Ticks frames until the condition holds (checked before each frame); false if maxSeconds pass first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f, float deltaTime = 1f / 60f)
        {
            float end = Time.unscaledTime + maxSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end)
                {
                    return false;
                }
                Tick(deltaTime);
            }
            return true;
        }

        /// <summary>
        /// Destroys every object (DontDestroyOnLoad and loaded assets too; OnDisable/OnDestroy run), sets time
        /// to 0 and timeScale to 1, forgets registered scenes and sceneLoaded listeners, clears input, Resources,
        /// Application's recorded Quit/OpenURL, and reloads PlayerPrefs from the current data path.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed)
                {
                    DestroyNow(go);
                }
            }
            gameObjects.Clear();
            components.Clear();
            pendingStart.Clear();
            pendingDestroy.Clear();
            Coroutines.Clear();
            currentSceneIndex = 0;
            inFrame = false;
            inEndOfFrame = false;
            Time.ResetClock();
            SceneManager.ResetState();
            Input.ResetState();
            Resources.ResetState();
            Application.ResetState();
            PlayerPrefs.Reload();
            Exceptions.Clear();
        }

        /// <summary>Sends OnApplicationQuit to every live script (Application.Quit does this too).</summary>
        public static void SendApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
        }

        private static void Broadcast(string message, object arg)
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && c.awoken && c.gameObjectValue.activeInHierarchy)
                {
                    Messages.Send(c, message, arg);
                }
            }
        }

        /// <summary>Makes a prefab: an asset object outside the scene (no Awake until instantiated).</summary>
        public static GameObject CreatePrefab(string name, params Type[] componentTypes)
        {
            GameObject go = new GameObject(name, true);
            foreach (Type t in componentTypes)
            {
                go.AddComponent(t);
            }
            return go;
        }

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject))
            {
                return gameObjects.Where(g => g.activeInHierarchy).Cast<Object>().ToArray();
            }
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObjectValue.activeInHierarchy)
                .Cast<Object>().ToArray();
        }

        private static bool IsLive(Component c)
        {
            if (c.destroyed || !c.awoken || !c.gameObjectValue.activeInHierarchy)
            {
                return false;
            }
            return !(c is Behaviour b) || b.enabled;
        }

        internal static bool IsEnabled(Component c)
        {
            return !(c is Behaviour b) || b.enabled;
        }

        // ---- lifecycle ----

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (go.destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return go.transform;
            }
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                throw new ArgumentException("AddComponent: '" + type.Name + "' is not a concrete Component type.");
            }
            // Only the first type of each RequireComponent attribute is added, unlike Unity, which
            // also adds the second and third types the attribute can name.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(rc.m_Type0) == null)
                {
                    AddComponent(go, rc.m_Type0);
                }
            }
            Component c = Create(go, type);
            Cloner.FillSceneReferences(c);
            if (go.activeInHierarchy)
            {
                Activate(c);
            }
            return c;
        }

        /// <summary>Makes the component object with its gameObject already set, then runs its constructor.</summary>
        internal static Component Create(GameObject go, Type type)
        {
            Component c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            c.gameObjectValue = go;
            var ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                           System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null)
            {
                throw new ArgumentException(type.Name + " has no parameterless constructor.");
            }
            ctor.Invoke(c, null);
            Attach(go, c);
            return c;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObjectValue = go;
            if (!go.components.Contains(c))
            {
                go.components.Add(c);
            }
            components.Add(c);
            pendingStart.Add(c);
        }

        /// <summary>Awake (once) then OnEnable if enabled.</summary>
        internal static void Activate(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
            }
            if (!c.destroyed && !c.onEnableCalled && IsEnabled(c) && c.gameObjectValue.activeInHierarchy)
            {
                c.onEnableCalled = true;
                Messages.Call(c, "OnEnable");
            }
        }

        private static void Deactivate(Component c)
        {
            if (c.onEnableCalled)
            {
                c.onEnableCalled = false;
                Messages.Call(c, "OnDisable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                foreach (GameObject g in GameObject.Walk(go, false).ToArray())
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (g.activeInHierarchy)
                        {
                            Activate(c);
                        }
                    }
                }
            }
            else
            {
                foreach (GameObject g in GameObject.Walk(go, true).ToArray())
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Deactivate(c);
                        if (c is MonoBehaviour mb)
                        {
                            Coroutines.StopAll(mb);
                        }
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.awoken || b.gameObjectValue == null || !b.gameObjectValue.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        private static void RunPendingStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in pendingStart.ToArray())
                {
                    if (c.destroyed)
                    {
                        pendingStart.Remove(c);
                        continue;
                    }
                    if (!IsLive(c))
                    {
                        continue;
                    }
                    any = true;
                    pendingStart.Remove(c);
                    c.started = true;
                    object result = Messages.Call(c, "Start");
                    if (result is System.Collections.IEnumerator e && c is MonoBehaviour mb && !mb.destroyed)
                    {
                        mb.StartCoroutine(e);
                    }
                }
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, delay <= 0f ? float.NegativeInfinity : Time.time + delay));
        }

        private static void RunDestroys()
        {
            while (true)
            {
                var due = pendingDestroy.Where(p => p.Value <= Time.time).ToArray();
                if (due.Length == 0)
                {
                    return;
                }
                foreach (var p in due)
                {
                    pendingDestroy.Remove(p);
                    if (!p.Key.destroyed)
                    {
                        DestroyNow(p.Key);
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObjectValue.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = GameObject.Walk(go, true).ToList();
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    Deactivate(c);
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    DestroyComponent(c);
                }
            }
            Transform parent = go.transform.parent;
            if (parent != null)
            {
                parent.children.Remove(go.transform);
            }
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                gameObjects.Remove(g);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            Deactivate(c);
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
            if (c.awoken)
            {
                Messages.Call(c, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
            pendingStart.Remove(c);
        }

        /// <summary>Scene unload: destroys every root object of the scene that is not kept (DontDestroyOnLoad) or an asset.</summary>
        internal static void UnloadSceneObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad && !go.isAsset)
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void RecordException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }
    }
}
