// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are built by registered code, not loaded from files).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal int index;

        public int buildIndex
        {
            get { return index; }
        }
    }

    /// <summary>
    /// Scene loading. Scenes are not files here: RegisterScene gives the code that builds a scene's objects
    /// (an unregistered index loads an empty scene). LoadScene takes effect at the start of the next
    /// Runner.Tick, as in the engine: every root object not kept by DontDestroyOnLoad is destroyed, the
    /// scene's builder runs (its objects Awake), then sceneLoaded is raised; Start follows in that frame.
    /// The scene active before any load is build index 0.
    /// </summary>
    public static class SceneManager
    {
        private static readonly Dictionary<int, Action> registered = new Dictionary<int, Action>();
        private static readonly List<int> pending = new List<int>();
        private static int activeIndex;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Registers the code that builds the objects of the scene with that build index.</summary>
        public static void RegisterScene(int buildIndex, Action build)
        {
            registered[buildIndex] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { index = activeIndex };
        }

        /// <summary>Queues the load; it happens at the start of the next Runner.Tick.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            pending.Add(sceneBuildIndex);
        }

        /// <summary>Runs queued loads (Runner.Tick calls this at the start of a frame).</summary>
        internal static void ProcessPendingLoad()
        {
            while (pending.Count > 0)
            {
                int index = pending[0];
                pending.RemoveAt(0);
                Runner.UnloadSceneObjects();
                activeIndex = index;
                Runner.currentSceneIndex = index;
                try
                {
                    if (registered.TryGetValue(index, out Action build) && build != null)
                    {
                        build();
                    }
                }
                catch (Exception e)
                {
                    Runner.RecordException(e);
                }
                if (sceneLoaded == null)
                {
                    continue;
                }
                Scene loaded = new Scene { index = index };
                // Each listener is called; an exception is logged and the others still run, as in the engine.
                foreach (Delegate d in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        ((UnityAction<Scene, LoadSceneMode>)d)(loaded, LoadSceneMode.Single);
                    }
                    catch (Exception e)
                    {
                        Runner.RecordException(e);
                    }
                }
            }
        }

        internal static void ResetState()
        {
            registered.Clear();
            pending.Clear();
            activeIndex = 0;
            sceneLoaded = null;
        }
    }
}
