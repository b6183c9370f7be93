// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are built by registered code, not loaded from files).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int index;
        internal string sceneName;

        public int buildIndex
        {
            get { return index; }
        }

        public string name
        {
            get { return sceneName ?? ""; }
        }

        public bool isLoaded
        {
            get { return index >= 0 && SceneManager.GetActiveScene().index == index; }
        }

        public bool IsValid()
        {
            return index >= 0 || index == -1 && sceneName == "DontDestroyOnLoad";
        }

        /// <summary>Root objects of this scene (for the DontDestroyOnLoad scene, the kept ones).</summary>
        public GameObject[] GetRootGameObjects()
        {
            int i = index;
            return Runner.AllGameObjects()
                .Where(g => g.transform.parent == null && !g.isAsset && (i == -1 ? g.dontDestroyOnLoad : !g.dontDestroyOnLoad && g.sceneIndex == i))
                .ToArray();
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public static bool operator ==(Scene a, Scene b) => a.index == b.index;
        public static bool operator !=(Scene a, Scene b) => a.index != b.index;
        public override bool Equals(object o) => o is Scene s && s.index == index;
        public override int GetHashCode() => index;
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
        private sealed class Entry
        {
            public string name;
            public Action build;
        }

        private static readonly Dictionary<int, Entry> registered = new Dictionary<int, Entry>();
        private static readonly List<KeyValuePair<int, AsyncOperation>> pending = new List<KeyValuePair<int, AsyncOperation>>();
        private static readonly List<LoadSceneMode> pendingModes = new List<LoadSceneMode>();
        private static int activeIndex;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        /// <summary>Registers the code that builds the objects of the scene with that build index.</summary>
        public static void RegisterScene(int buildIndex, Action build)
        {
            RegisterScene(buildIndex, null, build);
        }

        /// <summary>Registers a scene with a name (LoadScene(string) finds it by that name).</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            registered[buildIndex] = new Entry { name = name, build = build };
        }

        public static int sceneCount
        {
            get { return 1; }
        }

        public static int sceneCountInBuildSettings
        {
            get { return registered.Count == 0 ? 0 : registered.Keys.Max() + 1; }
        }

        public static Scene GetActiveScene()
        {
            return SceneFor(activeIndex);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return SceneFor(buildIndex);
        }

        public static Scene GetSceneAt(int index)
        {
            return GetActiveScene();
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Queue(sceneBuildIndex, mode);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Queue(IndexOf(sceneName), mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Queue(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Queue(sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Queue(IndexOf(sceneName), LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(IndexOf(sceneName), mode);
        }

        private static int IndexOf(string sceneName)
        {
            foreach (var pair in registered)
            {
                if (pair.Value.name == sceneName)
                {
                    return pair.Key;
                }
            }
            throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
        }

        private static AsyncOperation Queue(int index, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            pending.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            pendingModes.Add(mode);
            return op;
        }

        internal static Scene SceneFor(int index)
        {
            if (index == -1)
            {
                return new Scene { index = -1, sceneName = "DontDestroyOnLoad" };
            }
            return new Scene { index = index, sceneName = registered.TryGetValue(index, out Entry e) && e.name != null ? e.name : "Scene " + index };
        }

        /// <summary>Runs queued loads (Runner.Tick calls this at the start of a frame).</summary>
        internal static void ProcessPendingLoad()
        {
            while (pending.Count > 0)
            {
                int index = pending[0].Key;
                AsyncOperation op = pending[0].Value;
                LoadSceneMode mode = pendingModes[0];
                pending.RemoveAt(0);
                pendingModes.RemoveAt(0);
                Scene old = GetActiveScene();
                if (mode == LoadSceneMode.Single)
                {
                    Runner.UnloadSceneObjects();
                    Raise(sceneUnloaded, d => ((UnityAction<Scene>)d)(old));
                    activeIndex = index;
                }
                int previous = Runner.currentSceneIndex;
                Runner.currentSceneIndex = index;
                try
                {
                    if (registered.TryGetValue(index, out Entry e) && e.build != null)
                    {
                        e.build();
                    }
                }
                catch (Exception ex)
                {
                    Runner.RecordException(ex);
                }
                if (mode == LoadSceneMode.Additive)
                {
                    Runner.currentSceneIndex = previous;
                }
                Time.MarkLevelLoad();
                op.Complete();
                if (mode == LoadSceneMode.Single)
                {
                    Raise(activeSceneChanged, d => ((UnityAction<Scene, Scene>)d)(old, GetActiveScene()));
                }
                Scene loaded = SceneFor(index);
                Raise(sceneLoaded, d => ((UnityAction<Scene, LoadSceneMode>)d)(loaded, mode));
            }
        }

        /// <summary>Calls each listener; an exception is logged and the others still run, as in the engine.</summary>
        private static void Raise(Delegate handlers, Action<Delegate> call)
        {
            if (handlers == null)
            {
                return;
            }
            foreach (Delegate d in handlers.GetInvocationList())
            {
                try
                {
                    call(d);
                }
                catch (Exception e)
                {
                    Runner.RecordException(e);
                }
            }
        }

        internal static void ResetState()
        {
            registered.Clear();
            pending.Clear();
            pendingModes.Clear();
            activeIndex = 0;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }
    }
}
