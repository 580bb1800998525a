// Stand-in for the SmartFPController package: SmartInputManager reads Input through the
// InputSettings tables into static actions and axes each frame while it is enabled.
using System;
using System.Reflection;
using UnityEngine;

namespace SmartFPController
{
    public class SmartInputManager : MonoBehaviour
    {
        // Held while the key is down.
        public static bool runAction;
        // True for the one frame in which the key went down (toggles and one-shot actions).
        public static bool crouchAction, maskAction, takeAction, putDownAction, readAction, tabAction;
        public static float moveHorizontal, moveVertical, lookHorizontal, lookVertical;

        void Update()
        {
            InputSettings.ActionData[] actions = InputSettings.ActionDB;
            runAction = Held(actions, InputSettings.Run);
            crouchAction = Down(actions, InputSettings.Crouch);
            maskAction = Down(actions, InputSettings.Mask);
            takeAction = Down(actions, InputSettings.Take);
            putDownAction = Down(actions, InputSettings.PutDown);
            readAction = Down(actions, InputSettings.Read);
            tabAction = Down(actions, InputSettings.SideStories);

            InputSettings.AxisData[] axes = InputSettings.AxesDB;
            moveHorizontal = KeyAxis(axes, InputSettings.Strafe);
            moveVertical = KeyAxis(axes, InputSettings.Move);
            lookHorizontal = LookAxis(axes, InputSettings.LookX, "Mouse X") * GameSettings.LookSensitivity * (GameSettings.InvertLookX ? -1f : 1f);
            lookVertical = LookAxis(axes, InputSettings.LookY, "Mouse Y") * GameSettings.LookSensitivity * (GameSettings.InvertLookY ? -1f : 1f);

            if (crouchAction) Crouch();
        }

        void OnDisable() { Clear(); }

        static void Clear()
        {
            runAction = crouchAction = maskAction = takeAction = putDownAction = readAction = tabAction = false;
            moveHorizontal = moveVertical = lookHorizontal = lookVertical = 0f;
        }

        static bool Held(InputSettings.ActionData[] db, int i)
        {
            if (db == null || i >= db.Length || db[i].keys == null) return false;
            foreach (KeyCode k in db[i].keys) if (Input.GetKey(k)) return true;
            return false;
        }

        static bool Down(InputSettings.ActionData[] db, int i)
        {
            if (db == null || i >= db.Length || db[i].keys == null) return false;
            foreach (KeyCode k in db[i].keys) if (Input.GetKeyDown(k)) return true;
            return false;
        }

        static float KeyAxis(InputSettings.AxisData[] db, int i)
        {
            if (db == null || i >= db.Length || db[i].customKeys == null) return 0f;
            float v = 0f;
            foreach (InputSettings.AxisKeys keys in db[i].customKeys)
            {
                if (Input.GetKey(keys.positiveKey)) v += 1f;
                if (Input.GetKey(keys.negativeKey)) v -= 1f;
            }
            return Mathf.Clamp(v, -1f, 1f);
        }

        static float LookAxis(InputSettings.AxisData[] db, int i, string fallback)
        {
            return Input.GetAxis(db != null && i < db.Length ? db[i].name : fallback);
        }

        // The package's crouch key calls FirstPersonController.Crouch(); that class is the game's
        // own copy (another assembly, internal method), so it is reached by name.
        static MethodInfo crouchMethod;
        static FieldInfo controllerInstance;

        static void Crouch()
        {
            if (crouchMethod == null)
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = a.GetType("SmartFPController.FirstPersonController");
                    if (t == null) continue;
                    crouchMethod = t.GetMethod("Crouch", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    controllerInstance = t.GetField("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    break;
                }
            if (crouchMethod == null || !(controllerInstance?.GetValue(null) as UnityEngine.Object)) return;
            try { crouchMethod.Invoke(null, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
