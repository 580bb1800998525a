// Stand-in for the Unity engine: SceneManager (loads are recorded and take effect at the end of
// the frame), AsyncOperation, Resources (TextAssets from Resources/<path>.xml or .txt beside the
// game assembly, GameObjects from prefab files Resources/<path>.prefab.xml, blank art) and the art
// asset types, which are blank placeholders named after their path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The build settings' scene list, by index; the host may fill it.</summary>
        public static readonly List<string> BuildScenes = new List<string>();
        /// <summary>Every load the game requested, in order.</summary>
        public static readonly List<string> Requests = new List<string>();
        static Scene active;
        static string pending;
        static AsyncOperation pendingOperation;

        internal static void Reset(string sceneName)
        {
            Requests.Clear();
            pending = null;
            pendingOperation = null;
            active = new Scene { name = sceneName, buildIndex = BuildScenes.IndexOf(sceneName) };
        }

        public static Scene GetActiveScene() { return active; }
        /// <summary>
        /// An index outside BuildScenes becomes its number as text rather than an error, unlike
        /// Unity, which logs an error and loads nothing.
        /// </summary>
        static string NameOf(int index) { return index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : index.ToString(); }

        /// <summary>
        /// Any name is recorded and later made active with buildIndex -1 if it is not in
        /// BuildScenes, unlike Unity, which logs an error for a scene not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName) { Request(sceneName, null); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { var op = new AsyncOperation(); Request(sceneName, op); return op; }

        static void Request(string sceneName, AsyncOperation op)
        {
            Requests.Add(sceneName);
            pending = sceneName;
            pendingOperation = op;
        }

        /// <summary>At the end of a frame: makes the requested scene active, if it may be.</summary>
        internal static string CompleteLoad()
        {
            if (pending == null) return null;
            if (pendingOperation != null)
            {
                pendingOperation.progress = 0.9f;
                if (!pendingOperation.allowSceneActivation) return null;
                pendingOperation.progress = 1f;
                pendingOperation.isDone = true;
            }
            active = new Scene { name = pending, buildIndex = BuildScenes.IndexOf(pending) };
            pending = null;
            pendingOperation = null;
            return active.name;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
    }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    /// <summary>
    /// Every clip reports a fixed length of 1 second, unlike Unity, where length is the clip's real
    /// duration.
    /// </summary>
    public class AudioClip : Object { public float length { get; set; } = 1f; }
    public class Font : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(Root, path);
            string key = path + "|" + systemTypeInstance.Name;
            if (loaded.TryGetValue(key, out Object found) && found) return found;
            Object asset = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab.xml"))
                asset = Prefab.Load(file + ".prefab.xml");
            else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && (File.Exists(file + ".xml") || File.Exists(file + ".txt")))
                asset = new TextAsset(File.ReadAllText(File.Exists(file + ".xml") ? file + ".xml" : file + ".txt"));
            else if (systemTypeInstance != typeof(Object) && typeof(Object).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract
                     && systemTypeInstance != typeof(GameObject) && systemTypeInstance != typeof(TextAsset))
                asset = (Object)Activator.CreateInstance(systemTypeInstance);
            // For a concrete Object type other than GameObject or TextAsset, this stub builds a
            // blank instance even when no file exists at the path. In that case Unity returns
            // null.
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            return loaded[key] = asset;
        }

        internal static Object Placeholder(string path, Type type)
        {
            return Load(path, type == typeof(Object) ? typeof(Texture2D) : type);
        }
    }

    /// <summary>
    /// Reads a prefab file: nested &lt;GameObject name tag layer active&gt; elements holding
    /// &lt;Component type&gt; elements whose &lt;Field name&gt; children give a value, a ref (the path of
    /// an object of the same prefab, "." for the root) or a resource; lists take &lt;Item&gt; children.
    /// </summary>
    internal static class Prefab
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            var fixups = new List<Action<GameObject>>();
            GameObject root = Build(doc.DocumentElement, null, fixups);
            foreach (Action<GameObject> fix in fixups) fix(root);
            return root;
        }

        static GameObject Build(XmlElement e, Transform parent, List<Action<GameObject>> fixups)
        {
            var go = new GameObject(e.GetAttribute("name"), false) { isAsset = true };
            if (e.HasAttribute("tag")) go.tag = e.GetAttribute("tag");
            if (e.HasAttribute("layer")) go.layer = int.Parse(e.GetAttribute("layer"));
            if (e.HasAttribute("active")) go.activeSelf = bool.Parse(e.GetAttribute("active"));
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (XmlElement c in e.ChildNodes.OfType<XmlElement>())
            {
                if (c.Name == "GameObject") { Build(c, go.transform, fixups); continue; }
                Type type = FindType(c.GetAttribute("type"));
                Component component = go.GetComponent(type) is Transform t && type.IsAssignableFrom(t.GetType()) ? t : go.AddComponent(type);
                foreach (XmlElement f in c.ChildNodes.OfType<XmlElement>()) SetField(component, f, fixups);
            }
            return go;
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException x) { return x.Types.Where(y => y != null).ToArray(); } })
                .FirstOrDefault(x => (x.FullName == name || x.Name == name) && typeof(Component).IsAssignableFrom(x));
            return types[name] = t ?? throw new TypeLoadException("Prefab component type not found: " + name);
        }

        static void SetField(Component component, XmlElement f, List<Action<GameObject>> fixups)
        {
            string name = f.GetAttribute("name");
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            FieldInfo field = null;
            for (Type t = component.GetType(); t != null && field == null; t = t.BaseType) field = t.GetField(name, all | BindingFlags.DeclaredOnly);
            PropertyInfo prop = field == null ? component.GetType().GetProperty(name, all) : null;
            if (field == null && prop == null) throw new MissingFieldException(component.GetType().Name, name);
            Type type = field?.FieldType ?? prop.PropertyType;
            Action<object> set = v => { if (field != null) field.SetValue(component, v); else prop.SetValue(component, v); };
            fixups.Add(root => set(Value(f, type, root)));
        }

        static object Value(XmlElement f, Type type, GameObject root)
        {
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null && !f.HasAttribute("value"))
            {
                var items = f.ChildNodes.OfType<XmlElement>().Select(i => Value(i, element, root)).ToList();
                if (type.IsArray) { Array a = Array.CreateInstance(element, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (f.HasAttribute("ref"))
            {
                string path = f.GetAttribute("ref");
                Transform t = path == "." ? root.transform : root.transform.Find(path) ?? throw new ArgumentException("Prefab ref not found: " + path);
                if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
                return t.gameObject.GetComponent(type);
            }
            if (f.HasAttribute("resource")) return Resources.Placeholder(f.GetAttribute("resource"), type);
            return Parse(f.GetAttribute("value"), type);
        }

        static object Parse(string s, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            float[] n = type.IsValueType && !type.IsPrimitive && !type.IsEnum ? s.Split(',').Select(x => float.Parse(x, inv)).ToArray() : null;
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            if (type == typeof(Quaternion)) return Quaternion.Euler(n[0], n[1], n[2]);
            return Convert.ChangeType(s, type, inv);
        }
    }
}
