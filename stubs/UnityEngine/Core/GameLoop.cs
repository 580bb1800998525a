// Stand-in for the Unity engine's player loop. Not a Unity name: the host (the example, a test)
// calls it to reset the engine, step frames and give input, as the engine itself would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class GameLoop
    {
        /// <summary>
        /// Step hands every frame this fixed length, where Unity's frames last as long as they
        /// really take.
        /// </summary>
        public const float FrameTime = 0.02f;

        internal sealed class Invocation { public string method; public float due, repeat; }
        internal sealed class Deadline
        {
            readonly Func<bool> reached;
            public Deadline(Func<bool> reached) { this.reached = reached; }
            public bool Reached() { return reached(); }
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<MonoBehaviour> tracked = new HashSet<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static float fixedTime;
        static Collider mouseOver;

        /// <summary>Exceptions thrown by the game's messages during Step, as the engine logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Called after a scene load is done, with the new scene's name: the host builds its objects.</summary>
        public static event Action<string> SceneLoaded;

        /// <summary>An empty scene, time 0, no input; persistentDataPath in dataPath when given.</summary>
        public static void Reset(string dataPath = null, string sceneName = "")
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear(); tracked.Clear(); pendingDestroy.Clear(); Errors.Clear();
            SceneLoaded = null;
            fixedTime = 0f;
            mouseOver = null;
            Time.Reset();
            Input.Reset();
            // Seeded with 0, so each reset repeats the same random numbers, where Unity starts
            // from an arbitrary seed such as one taken from the clock.
            Random.InitState(0);
            if (dataPath != null) Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
            Directory.CreateDirectory(Application.persistentDataPath);
            Application.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            // A new run: the package's static key tables start from their defaults again.
            SmartFPController.InputSettings.RestoreDefaults();
            AudioListener.Reset();
            RenderSettings.Reset();
            SceneManager.Reset(sceneName);
        }

        internal static void Register(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }
        internal static void Track(MonoBehaviour mb) { tracked.Add(mb); }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }

        static IEnumerable<Component> Running()
        {
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.components.ToList())
                    if (c.Runs) yield return c;
        }

        static void Safely(Action action)
        {
            try { action(); }
            catch (Exception e) { Errors.Add(e); Debug.LogException(e); }
        }

        static void SendAll(string message)
        {
            foreach (GameObject go in SceneObjects())
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && Messages.Has(c, message) && c.Runs) Safely(() => Messages.Send(c, message));
        }

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Step()
        {
            Time.BeginFrame(FrameTime);
            foreach (Component c in Running())
                if (!c.started && c is MonoBehaviour) { c.started = true; Safely(() => Messages.Send(c, "Start")); }

            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.InFixedStep(true);
                SendAll("FixedUpdate");
                Physics.Simulate();
                Time.InFixedStep(false);
            }
            SendMouseEvents();
            SendAll("Update");
            RunInvokes();
            RunCoroutines();
            SendAll("LateUpdate");
            // OnGUI gets only a Repaint event and one KeyDown event for each key pressed this
            // frame; Unity also sends Layout events and mouse events to OnGUI.
            Event.current = new Event { type = EventType.Repaint };
            SendAll("OnGUI");
            foreach (KeyCode key in Input.KeysDown.Where(k => k < KeyCode.Mouse0))
            {
                Event.current = new Event { type = EventType.KeyDown, keyCode = key };
                SendAll("OnGUI");
            }

            foreach (var pending in pendingDestroy.Where(p => p.Value <= Time.time).ToList())
            {
                pendingDestroy.Remove(pending);
                DestroyNow(pending.Key);
            }
            string loaded = SceneManager.CompleteLoad();
            if (loaded != null)
            {
                foreach (GameObject go in SceneObjects()) if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
                SceneLoaded?.Invoke(loaded);
            }
            Input.EndFrame();
        }

        // Unity's mouse events: the scripts of the collider under the mouse (a ray from the main
        // camera through Input.mousePosition) get OnMouseEnter, OnMouseExit and OnMouseDown.
        static void SendMouseEvents()
        {
            Camera cam = Camera.main;
            RaycastHit hit;
            Collider over = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider : null;
            if (over != mouseOver)
            {
                if (mouseOver != null) SendTo(mouseOver, "OnMouseExit");
                if (over != null) SendTo(over, "OnMouseEnter");
                mouseOver = over;
            }
            // Unity also sends OnMouseOver, OnMouseDrag, OnMouseUp and OnMouseUpAsButton, which
            // this stub never sends.
            if (over != null && Input.GetMouseButtonDown(0)) SendTo(over, "OnMouseDown");
        }

        static void SendTo(Collider collider, string message)
        {
            foreach (Component c in collider.gameObject.components.ToList())
                if (c.Runs && c is MonoBehaviour && Messages.Has(c, message)) Safely(() => Messages.Send(c, message));
        }

        /// <summary>Steps frames until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in tracked.ToList())
            {
                if (mb.destroyed) { tracked.Remove(mb); continue; }
                foreach (Invocation inv in mb.invokes.Where(i => i.due <= Time.time).ToList())
                {
                    if (!mb.invokes.Contains(inv)) continue;
                    if (inv.repeat > 0f) inv.due += inv.repeat; else mb.invokes.Remove(inv);
                    Safely(() => Messages.Call(mb, inv.method));
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (MonoBehaviour mb in tracked.ToList())
                foreach (Coroutine co in mb.coroutines.ToList())
                    if (mb.coroutines.Contains(co) && !mb.destroyed && co.Ready()) Safely(co.Advance);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                if (go.activeInHierarchy && !go.isAsset) foreach (Component c in go.components.ToList()) c.OnDeactivated();
                foreach (Component c in go.components.ToList())
                {
                    if (c.awoken && c is MonoBehaviour) Safely(() => Messages.Send(c, "OnDestroy"));
                    c.destroyed = true;
                }
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // A Transform is silently left in place; Unity also refuses to destroy it but logs
                // an error.
                if (c is Transform) return;
                if (c.Runs) c.OnDeactivated();
                if (c.awoken && c is MonoBehaviour) Safely(() => Messages.Send(c, "OnDestroy"));
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // Input, as the host gives it.
        public static void Press(KeyCode key) { Input.SetKey(key, true); }
        public static void Release(KeyCode key) { Input.SetKey(key, false); }
        /// <summary>Presses the key for one frame, then releases it.</summary>
        public static void Tap(KeyCode key) { Press(key); Step(); Release(key); }
        public static void PressMouse(int button) { Input.SetKey(KeyCode.Mouse0 + button, true); }
        public static void ReleaseMouse(int button) { Input.SetKey(KeyCode.Mouse0 + button, false); }
        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
        public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
    }
}
