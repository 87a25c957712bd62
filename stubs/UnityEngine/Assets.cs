// Stand-in for Unity's assets, rendering, scenes, UI, TextMesh Pro and Addressables (UnityEngine, UnityEngine.UI,
// UnityEngine.SceneManagement, UnityEngine.AddressableAssets, TMPro). Nothing is drawn: renderers keep what they are
// given. AssetBundle.LoadFromFile reads the placeholder bundle text format (see README). Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color;
        public Texture mainTexture;
        /// <summary>
        /// Any property ID gives mainTexture here, where Unity returns the texture set for that
        /// property.
        /// </summary>
        public Texture GetTexture(int nameID) => mainTexture;
        /// <summary>
        /// Only "_Color" counts as present in this stub, while Unity answers from the material's
        /// shader.
        /// </summary>
        public bool HasProperty(string name) => name == "_Color";
        /// <summary>
        /// The name is ignored and the one colour field is set, unlike Unity, which sets the named
        /// property.
        /// </summary>
        public void SetColor(string name, Color value) => color = value;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[1];
        /// <summary>
        /// Unity's material and materials give the renderer its own instantiated copies, but this
        /// stub hands back the stored objects themselves.
        /// </summary>
        public Material material { get => materials[0]; set => materials[0] = value; }
        public MaterialPropertyBlock propertyBlock;
        public void SetPropertyBlock(MaterialPropertyBlock properties) => propertyBlock = properties;
    }

    public class MeshRenderer : Renderer { }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys;
        public GradientAlphaKey[] alphaKeys;
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
    }

    public class TrailRenderer : Renderer
    {
        public Gradient colorGradient;
    }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Light : Behaviour
    {
        public Color color;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The body is empty, so no state plays, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // One asset, or one child object of a prefab, a line: "path[ > child/path][ : Component, Component]".
        public static AssetBundle LoadFromFile(string path)
        {
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            foreach (string line in File.ReadAllLines(path).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                string[] sides = line.Split(" : ");
                string[] where = sides[0].Split(" > ");
                string asset = where[0].Trim().ToLowerInvariant();
                Type[] types = sides.Skip(1).SelectMany(s => s.Split(',')).Select(n => FindType(n.Trim())).ToArray();
                if (types.Length > 0 && !typeof(Component).IsAssignableFrom(types[0]))
                {
                    bundle.assets[asset] = (Object)Activator.CreateInstance(types[0], true);
                    bundle.assets[asset].name = Path.GetFileNameWithoutExtension(asset);
                    continue;
                }
                if (!bundle.assets.TryGetValue(asset, out Object root))
                {
                    var prefab = new GameObject(Path.GetFileNameWithoutExtension(asset));
                    prefab.MakeAsset();
                    bundle.assets[asset] = root = prefab;
                }
                Transform target = ((GameObject)root).transform;
                if (where.Length > 1)
                    foreach (string part in where[1].Trim().Split('/'))
                    {
                        Transform child = target.Find(part);
                        if (child == null)
                        {
                            child = new GameObject(part).transform;
                            child.gameObject.MakeAsset();
                            child.SetParent(target, false);
                        }
                        target = child;
                    }
                foreach (Type type in types)
                    target.gameObject.AddComponent(type);
            }
            return bundle;
        }

        static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t))
            ?? throw new InvalidDataException("No type named " + name);

        public string[] GetAllAssetNames() => assets.Keys.ToArray();

        public T LoadAsset<T>(string name) where T : Object
        {
            name = name.ToLowerInvariant();
            return assets.Where(a => a.Key == name || Path.GetFileNameWithoutExtension(a.Key) == name)
                .Select(a => a.Value as T).FirstOrDefault(a => a != null);
        }
    }
}

namespace UnityEngine.Rendering
{
    // Only so that the mod's "using UnityEngine.Rendering;" has its namespace.
    public enum ShadowCastingMode { Off = 0, On = 1 }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Every live GameObject not loaded as an asset.
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static Scene active;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Unity completes the load in a later frame, but here the scene swaps and
        /// activeSceneChanged fires at once.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && g.hideFlags != HideFlags.HideAndDontSave).ToList())
                Object.Destroy(g);
            Scene before = active;
            active = new Scene { name = sceneName };
            activeSceneChanged?.Invoke(before, active);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
        public UnityEngine.Color color;
    }

    public class TextMeshProUGUI : TMP_Text { }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct AsyncOperationHandle<T>
    {
        internal T result;
        public T WaitForCompletion() => result;
    }
}

namespace UnityEngine.AddressableAssets
{
    using UnityEngine.ResourceManagement.AsyncOperations;

    // The game's own art is not here: each key gives a blank asset of the type asked for, named after the key.
    public static class Addressables
    {
        static readonly Dictionary<(Type, string), object> loaded = new Dictionary<(Type, string), object>();

        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            if (!loaded.TryGetValue((typeof(T), key.ToString()), out object asset))
            {
                var blank = typeof(T) == typeof(GameObject) ? new GameObject() : (Object)Activator.CreateInstance(typeof(T), true);
                blank.name = key.ToString();
                (blank as GameObject)?.MakeAsset();
                loaded[(typeof(T), key.ToString())] = asset = blank;
            }
            return new AsyncOperationHandle<T> { result = (T)asset };
        }
    }
}
