// Stand-in for Unity's scene loading (SceneManager) and for the part of loading a scene file that
// the editor does: the host registers what each scene holds, values come from the scene's data
// file, and empty serialized references are filled with objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => Engine.loadedScenes.Contains(name);
        public GameObject[] GetRootGameObjects()
        {
            var n = name;
            return Engine.objects.Where(o => o.scene == n && !o.destroyed && o.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        public static Scene GetSceneByName(string name) => new Scene { name = name };

        public static void LoadScene(string sceneName)
        {
            Engine.AtNextFrameStart(() =>
            {
                foreach (var go in Engine.objects.Where(o => o.scene != Engine.DontDestroyScene && o.transform.parent == null).ToList())
                    Engine.DestroyNow(go);
                Engine.loadedScenes.Clear();
                Engine.ActiveSceneName = sceneName;
                StandIn.Build(sceneName);
            });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single) { LoadScene(sceneName); return new AsyncOperation { isDone = true }; }
            var op = new AsyncOperation();
            Engine.AtNextFrameStart(() => { StandIn.Build(sceneName); op.isDone = true; });
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.AtNextFrameStart(() =>
            {
                foreach (var go in Engine.objects.Where(o => o.scene == sceneName && o.transform.parent == null).ToList())
                    Engine.DestroyNow(go);
                Engine.loadedScenes.Remove(sceneName);
                op.isDone = true;
            });
            return op;
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    /// <summary>Entries for the host only: what Unity's editor, player and the device do.</summary>
    public static partial class StandIn
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Folder of the scene data files, one JSON object per scene keyed by component type.</summary>
        public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");

        static StandIn()
        {
            JsonUtility.ResolveName = (type, n) =>
            {
                var blank = JsonUtility.Blank(type, n);
                if (blank != null) return blank;
                if (!prefabs.TryGetValue(n, out var prefab)) throw new ArgumentException("No prefab named " + n);
                return type == typeof(GameObject) ? prefab : (Object)prefab.GetComponent(type);
            };
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Composes a prefab, an asset outside every scene, and fills its references.</summary>
        public static GameObject Prefab(string name, Action<GameObject> compose)
        {
            Engine.CreatingAssets = true;
            var root = new GameObject(name);
            compose(root);
            Fill(AllOf(root), false);
            Engine.CreatingAssets = false;
            return prefabs[name] = root;
        }

        static List<GameObject> AllOf(GameObject root)
        {
            var list = new List<GameObject> { root };
            foreach (Transform child in root.transform) list.AddRange(AllOf(child.gameObject));
            return list;
        }

        internal static void Build(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' is not registered"); return; }
            Engine.loadedScenes.Add(name);
            Engine.buildingScene = name;
            build();
            var members = Engine.objects.Where(o => o.scene == name && !o.destroyed).ToList();
            var file = Path.Combine(DataFolder, name + ".json");
            if (File.Exists(file))
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(file));
                foreach (var entry in doc.RootElement.EnumerateObject())
                    foreach (var c in members.SelectMany(o => o.components).Where(c => c.GetType().Name == entry.Name))
                        JsonUtility.Overwrite(entry.Value, c);
            }
            Fill(members, true);
            Engine.buildingScene = null;
            Engine.WakeScene(name);
        }

        /// <summary>Gives each empty serialized reference an object: the member named after the
        /// field, else a component of its type on the same object, else the only root with one,
        /// else (in a scene) a new blank child named after the field. Sprites and other assets are
        /// blank. A prefab's composer makes its parts, so only they are looked up.</summary>
        static void Fill(List<GameObject> members, bool create)
        {
            for (int i = 0; i < members.Count; i++)
                foreach (var c in members[i].components.ToList())
                {
                    if (Serialization.IsStandIn(c.GetType())) continue;
                    foreach (var f in Serialization.SerializedFields(c.GetType()))
                    {
                        var elem = Serialization.ElementType(f.FieldType);
                        if (elem != null && typeof(Object).IsAssignableFrom(elem))
                        {
                            var list = (IList)f.GetValue(c) ?? Serialization.NewList(f.FieldType, 0);
                            for (int k = 0; k < list.Count; k++)
                                if ((Object)list[k] == null)
                                {
                                    var part = f.Name + "[" + k + "]";
                                    list[k] = Find(elem, part, c, members, false) ?? NewPart(elem, part, c, members, create);
                                }
                            f.SetValue(c, list);
                        }
                        else if (typeof(Object).IsAssignableFrom(f.FieldType) && (Object)f.GetValue(c) == null)
                            f.SetValue(c, Find(f.FieldType, f.Name, c, members)
                                ?? NewPart(f.FieldType, f.Name, c, members, create));
                    }
                }
        }

        /// <summary>A member named after the field is looked for among the owner's descendants and
        /// the scene's root objects.</summary>
        static Object Find(Type type, string field, Component owner, List<GameObject> members, bool allowOwn = true)
        {
            bool below(Transform t) => t != null && (t == owner.transform || below(t.parent));
            bool named(GameObject g) => string.Equals(g.name, field, StringComparison.OrdinalIgnoreCase)
                && (g.transform.parent == null || below(g.transform.parent));
            var real = members.Where(g => !g.isFiller && !g.destroyed);
            if (type == typeof(GameObject)) return real.FirstOrDefault(named);
            if (typeof(Transform).IsAssignableFrom(type)) return real.FirstOrDefault(named)?.GetComponent(type);
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            var candidates = real.Where(g => g.GetComponent(type) != null).ToList();
            var namedOne = candidates.FirstOrDefault(named);
            if (namedOne != null) return namedOne.GetComponent(type);
            if (!allowOwn) return null;
            var own = owner.GetComponent(type);
            if (own != null) return own;
            var roots = candidates.Where(g => g.transform.parent == null).ToList();
            return roots.Count == 1 ? roots[0].GetComponent(type) : null;
        }

        /// <summary>A blank asset, or (when create is set) a new blank part named after the field.</summary>
        static Object NewPart(Type type, string field, Component owner, List<GameObject> members, bool create)
        {
            var blank = JsonUtility.Blank(type, field);
            if (blank != null || !create) return blank;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            var go = new GameObject(field) { isFiller = true };
            go.transform.SetParent(owner.transform, false);
            members.Add(go);
            if (type == typeof(GameObject)) return go;
            return go.AddComponent(type);
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Frame() => Engine.Step();

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60);
            for (int i = 0; i < frames; i++) Engine.Step();
        }

        /// <summary>Forgets every object, scene and the cached PlayerPrefs: a fresh launch.</summary>
        public static void Reset()
        {
            Engine.Reset();
            PlayerPrefs.Forget();
            Input.Clear();
        }

        /// <summary>What the player does when leaving or coming back to the app.</summary>
        public static void Pause(bool paused) => Engine.SendToAll("OnApplicationPause", paused);

        /// <summary>Quitting saves PlayerPrefs, as the player does.</summary>
        public static void Quit() => PlayerPrefs.Save();
    }
}
