// Stand-in for the Unity engine: Application (persistentDataPath from GAME_DATA_PATH, Quit
// recorded), PlayerPrefs kept in a file there, Screen, Cursor, QualitySettings, SystemInfo and the
// attribute types: plain state where the engine would only show or apply it.
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37 }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // With GAME_DATA_PATH unset or empty this falls back to .game-data in the user's
                // home folder, unlike Unity's per-company, per-product folder.
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data") : path;
            }
        }
        /// <summary>
        /// Settable here and English by default; Unity's is read-only and reports the operating
        /// system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Set by Quit: the engine would close the program here.</summary>
        public static bool quitRequested { get; private set; }
        public static void Quit() { quitRequested = true; }
        internal static void Reset() { quitRequested = false; targetFrameRate = -1; }
    }

    /// <summary>Kept in a file in persistentDataPath; the game only ever clears it.</summary>
    public static class PlayerPrefs
    {
        public static void DeleteAll() { File.Delete(Path.Combine(Application.persistentDataPath, "playerprefs.txt")); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static bool lockCursor { get { return Cursor.lockState == CursorLockMode.Locked; } set { Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None; } }
        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Takes effect at once here; Unity applies a resolution change only when the current
            // frame ends.
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
        internal static void Reset() { width = 1920; height = 1080; fullScreen = true; }
    }

    public enum CursorLockMode { None, Locked }
    public enum CursorMode { Auto }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        /// <summary>The texture last set by SetCursor (null for the system cursor).</summary>
        public static Texture2D texture { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; }
    }

    public enum ShadowQuality { Disable, HardOnly, All }
    public enum AnisotropicFiltering { Disable, ForceEnable = 2 }

    public static class QualitySettings
    {
        // The game's project settings: three levels, the highest first, as its settings screen lists them.
        static int level;
        public static string[] names { get; set; } = { "High", "Medium", "Low" };
        public static int GetQualityLevel() { return level; }
        /// <summary>
        /// applyExpensiveChanges is ignored and only the index is kept; Unity also switches
        /// shadows, anti-aliasing and the level's other settings to that level's values.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Math.Clamp(index, 0, names.Length - 1); }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static int masterTextureLimit { get; set; }
        public static int antiAliasing { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static int vSyncCount { get; set; }
        internal static void Reset()
        {
            level = 0; shadows = ShadowQuality.All; masterTextureLimit = antiAliasing = vSyncCount = 0;
            anisotropicFiltering = AnisotropicFiltering.Disable;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed name, where Unity reports the actual graphics device.
        /// </summary>
        public static string graphicsDeviceName { get { return "Stand-in graphics device"; } }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class HideInInspector : Attribute { }
    public sealed class SerializeField : Attribute { }
}
