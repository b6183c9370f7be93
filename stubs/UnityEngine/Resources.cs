// Stand-in for the Unity engine: Resources (the game's Resources folder next to the program) and blank asset placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads from &lt;AppContext.BaseDirectory&gt;/Resources/&lt;path&gt;.&lt;any extension&gt; (src/Resources is copied there).
    /// TextAsset: the file's text. AudioClip: a 16-bit PCM .wav if present. A prefab (GameObject or a component type):
    /// a blank asset object named by the path with that component added — outside the scene, so it never Awakes;
    /// Instantiate makes the scene copy. Sprite/Texture2D/Font/Material and a missing clip: blank placeholders.
    /// A missing TextAsset gives null. Loads are cached per path (the same asset each time) until Runner.Reset.
    /// Tests or the host may supply an asset for a path with Register.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> cache = new Dictionary<string, List<Object>>();

        /// <summary>&lt;BaseDirectory&gt;/Resources (the build copies src/Resources there).</summary>
        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Makes Load(path) return this asset (a prefab made with Runner.CreatePrefab, a clip, ...).</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                MakeAsset(go);
            }
            else if (asset is Component c)
            {
                MakeAsset(c.gameObject);
            }
            cache[path] = new List<Object> { asset is Component owner ? owner.gameObject : asset };
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        private static Object Load(string path, Type type)
        {
            if (!cache.TryGetValue(path, out List<Object> assets))
            {
                assets = new List<Object>();
                cache[path] = assets;
            }
            foreach (Object a in assets)
            {
                if (a.destroyed)
                {
                    continue;
                }
                if (type.IsInstanceOfType(a))
                {
                    return a;
                }
                if (a is GameObject g && typeof(Component).IsAssignableFrom(type))
                {
                    Component existing = g.GetComponent(type);
                    if (existing != null)
                    {
                        return existing;
                    }
                    if (!type.IsAbstract)
                    {
                        return g.AddComponent(type);
                    }
                }
            }
            Object loaded = LoadNew(path, type);
            if (loaded != null)
            {
                assets.Add(loaded is Component c ? c.gameObject : loaded);
            }
            return loaded;
        }

        internal static string FindFile(string path)
        {
            string full = Path.Combine(Folder, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string fileName = Path.GetFileName(full);
            return Directory.GetFiles(dir)
                .Where(f => Path.GetFileNameWithoutExtension(f) == fileName && !f.EndsWith(".meta", StringComparison.Ordinal))
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        private static Object LoadNew(string path, Type type)
        {
            string file = FindFile(path);
            if (type == typeof(TextAsset))
            {
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            if (type == typeof(AudioClip))
            {
                AudioClip clip = file != null && file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase)
                    ? WavFile.Read(File.ReadAllBytes(file), Path.GetFileName(path))
                    : null;
                return clip ?? (AudioClip)Placeholders.Create(type, Path.GetFileName(path));
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(Path.GetFileName(path), true);
                if (type == typeof(GameObject))
                {
                    return prefab;
                }
                return type.IsAbstract ? prefab.transform : prefab.AddComponent(type);
            }
            return Placeholders.Create(type, Path.GetFileName(path));
        }

        private static void MakeAsset(GameObject go)
        {
            if (go.transform.parent != null || go.isAsset)
            {
                return;
            }
            bool wasActive = go.activeInHierarchy;
            go.isAsset = true;
            if (wasActive)
            {
                Runner.HierarchyActiveChanged(go, false);
            }
        }

        internal static void ResetState()
        {
            cache.Clear();
        }
    }

    /// <summary>Blank engine assets (sprites, fonts, clips, textures...) standing for art and sound the game does not ship.</summary>
    internal static class Placeholders
    {
        internal static Object Create(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(Object))
            {
                return null;
            }
            Object o;
            if (type == typeof(AudioClip))
            {
                o = AudioClip.Create(name, 0, 1, 44100, false);
            }
            else if (type == typeof(Texture2D))
            {
                o = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            }
            else
            {
                o = (Object)Activator.CreateInstance(type, true);
            }
            o.name = name;
            return o;
        }
    }
}
