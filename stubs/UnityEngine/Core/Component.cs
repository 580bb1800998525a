// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with the lifecycle
// messages (found by name on any access level, as Unity does), Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;
        internal bool awoken, started;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner?.transform; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public override string name { get { return owner?.name; } set { if (owner != null) owner.name = value; } }

        internal virtual void ResetEngineState(GameObject go) { owner = go; awoken = started = false; destroyed = false; }
        internal virtual bool Runs { get { return owner != null && !destroyed && owner.activeInHierarchy && !owner.isAsset; } }

        internal virtual void OnActivated()
        {
            if (!awoken) { awoken = true; Messages.Send(this, "Awake"); }
        }
        internal virtual void OnDeactivated() { }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (!base.Runs) return;
                if (value) { OnActivated(); } else Messages.Send(this, "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return Runs; } }
        internal override bool Runs { get { return enabledValue && base.Runs; } }

        internal override void OnActivated()
        {
            base.OnActivated();
            if (enabledValue && Runs) Messages.Send(this, "OnEnable");
        }
        internal override void OnDeactivated() { if (enabledValue && awoken) Messages.Send(this, "OnDisable"); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<GameLoop.Invocation> invokes = new List<GameLoop.Invocation>();
        internal List<Coroutine> coroutines = new List<Coroutine>();

        internal override void ResetEngineState(GameObject go)
        {
            base.ResetEngineState(go);
            invokes = new List<GameLoop.Invocation>();
            coroutines = new List<Coroutine>();
        }

        internal override void OnDeactivated() { base.OnDeactivated(); StopAllCoroutines(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            invokes.Add(new GameLoop.Invocation { method = methodName, due = Time.time + Math.Max(0f, time), repeat = repeatRate });
            GameLoop.Track(this);
        }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking(string methodName) { return invokes.Any(i => i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even when the component does not run; Unity refuses to start a coroutine on
            // an inactive game object and logs an error.
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            GameLoop.Track(this);
            co.Advance();
            return co;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)Messages.Call(this, methodName, value));
        }
        public void StopAllCoroutines() { coroutines.Clear(); }
    }

    /// <summary>A running coroutine: the stand-in steps it from the player loop.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            if (routine != null) stack.Push(routine);
        }

        /// <summary>Runs the coroutine to its next yield.</summary>
        internal void Advance()
        {
            waitingFor = null;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is Coroutine)) { stack.Push(nested); continue; }
                waitingFor = y is WaitForSeconds w ? w.Until() : y;
                return;
            }
            done = true;
            owner.coroutines.Remove(this);
        }

        /// <summary>Whether the yield it waits on lets it go on (after the frame's Update).</summary>
        internal bool Ready()
        {
            switch (waitingFor)
            {
                case GameLoop.Deadline d: return d.Reached();
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
        internal GameLoop.Deadline Until() { float end = Time.time + seconds; return new GameLoop.Deadline(() => Time.time >= end); }
    }

    /// <summary>Finds and calls the engine's messages by name, on any access level.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (cache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return cache[key] = m;
        }

        internal static bool Has(Component c, string name) { return Find(c.GetType(), name, 0) != null; }

        internal static object Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name, 1);
            if (m != null && (arg != null || Find(c.GetType(), name, 0) == null)) return Invoke(c, m, new[] { arg });
            m = Find(c.GetType(), name, 0);
            if (m == null) throw new MissingMethodException(c.GetType().Name, name);
            return Invoke(c, m, null);
        }

        /// <summary>Calls the message if the component has it; a coroutine message is started.</summary>
        internal static bool Send(Component c, string name, object arg = null)
        {
            if (Find(c.GetType(), name, 0) == null && Find(c.GetType(), name, 1) == null) return false;
            object result = Call(c, name, arg);
            // Any message that returns an IEnumerator is started as a coroutine here, Awake
            // included, where Unity runs Start this way but not Awake.
            if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }
}
