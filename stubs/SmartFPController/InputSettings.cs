// Stand-in for the SmartFPController package: InputSettings (the key tables that
// SmartInputManager reads and KeyBind rebinds) and GameSettings (look options).
using System;
using UnityEngine;

namespace SmartFPController
{
    public static class InputSettings
    {
        [Serializable]
        public class AxisKeys
        {
            public KeyCode positiveKey, negativeKey;
            public AxisKeys(KeyCode positive, KeyCode negative) { positiveKey = positive; negativeKey = negative; }
        }

        /// <summary>An axis: from its keys (customKeys) or, with none, from Input.GetAxis(name).</summary>
        [Serializable]
        public class AxisData
        {
            public string name;
            public AxisKeys[] customKeys = new AxisKeys[0];
            public AxisData(string name, params AxisKeys[] customKeys) { this.name = name; this.customKeys = customKeys; }
        }

        [Serializable]
        public class ActionData
        {
            public string name;
            public KeyCode[] keys;
            public ActionData(string name, params KeyCode[] keys) { this.name = name; this.keys = keys; }
        }

        // Index order matters: the game reads the tables by position (KeyBind.ChangePlayerInput).
        public const int Strafe = 0, Move = 1, LookX = 2, LookY = 3;
        public const int Run = 0, Crouch = 1, Mask = 2, Take = 3, PutDown = 4, Read = 5, SideStories = 6;

        public static AxisData[] AxesDB = DefaultAxes();
        public static ActionData[] ActionDB = DefaultActions();

        static AxisData[] DefaultAxes()
        {
            return new[]
            {
                new AxisData("Horizontal", new AxisKeys(KeyCode.D, KeyCode.A)),
                new AxisData("Vertical", new AxisKeys(KeyCode.W, KeyCode.S)),
                new AxisData("Mouse X"),
                new AxisData("Mouse Y"),
            };
        }

        static ActionData[] DefaultActions()
        {
            return new[]
            {
                new ActionData("Run", KeyCode.LeftShift),
                new ActionData("Crouch", KeyCode.C),
                new ActionData("Mask", KeyCode.Q),
                new ActionData("Take", KeyCode.E),
                new ActionData("PutDown", KeyCode.Space),
                new ActionData("Read", KeyCode.R),
                new ActionData("SideStories", KeyCode.Tab),
            };
        }

        /// <summary>Puts the default tables back (the package's "reset to defaults").</summary>
        public static void RestoreDefaults() { AxesDB = DefaultAxes(); ActionDB = DefaultActions(); }
    }

    public static class GameSettings
    {
        public static float LookSensitivity = 2.8f;
        public static bool InvertLookX;
        public static bool InvertLookY;
    }
}
