// Stand-in for the Unity engine: GameObject with its components, activation (Awake and OnEnable
// when added or activated, OnDisable when deactivated), tags, layers and the Find functions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad, isAsset, activeSelfValue = true;
        public Transform transform { get; internal set; }
        /// <summary>
        /// This stub accepts any tag string, unlike Unity, which throws when the tag is not defined
        /// in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted here, while Unity requires a layer in the range 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get; set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            transform = new Transform();
            transform.ResetEngineState(this);
            components.Add(transform);
            if (register) GameLoop.Register(this);
        }

        public bool activeSelf { get { return activeSelfValue; } internal set { activeSelfValue = value; } }
        public bool activeInHierarchy
        {
            get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            Activate(value);
        }

        internal void Activate(bool value)
        {
            var before = ActiveTree();
            activeSelfValue = value;
            NotifyActivation(before);
        }

        internal List<GameObject> ActiveTree()
        {
            return transform.SelfAndDescendants().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToList();
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the objects whose activeInHierarchy changed.</summary>
        internal void NotifyActivation(List<GameObject> before)
        {
            if (isAsset) return;
            foreach (Transform t in transform.SelfAndDescendants().ToList())
            {
                GameObject go = t.gameObject;
                bool was = before.Contains(go), now = go.activeInHierarchy;
                if (!was && now) foreach (Component c in go.components.ToList()) c.OnActivated();
                if (was && !now) foreach (Component c in go.components.ToList()) c.OnDeactivated();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type) && type != typeof(Transform))
                return ReplaceTransform(type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.ResetEngineState(this);
            components.Add(c);
            if (!isAsset && activeInHierarchy) c.OnActivated();
            return c;
        }

        Component ReplaceTransform(Type type)
        {
            var t = (Transform)Activator.CreateInstance(type, true);
            t.ResetEngineState(this);
            t.CopyFrom(transform);
            components[components.IndexOf(transform)] = t;
            transform = t;
            return t;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && c); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && c).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.SelfAndDescendants().Select(t => t.gameObject)
                .Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour) received |= Messages.Send(c, methodName, value);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in GameLoop.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--) { t = t.parent; match = t != null && t.name == path[i]; }
                if (match && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return GameLoop.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }
}
