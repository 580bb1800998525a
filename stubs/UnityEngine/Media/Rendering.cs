// Stand-in for the Unity engine's rendering parts, which keep what they are told: Renderer (its own
// material instances), MeshRenderer, SkinnedMeshRenderer, Material, Light, LightShadows,
// ReflectionProbe, RenderSettings, MovieTexture (isPlaying for its duration) and TextMesh.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        /// <summary>Not public in Unity; the stand-in's Resources makes blank materials with it.</summary>
        public Material() { properties["_Color"] = Color.white; }
        public Material(Material source)
        {
            properties = new Dictionary<string, object>(source.properties);
            name = source.name;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture
        {
            get { return properties.TryGetValue("_MainTex", out object t) ? t as Texture : null; }
            set { properties["_MainTex"] = value; }
        }

        public void SetColor(string name, Color value) { properties[name] = value; }
        public Color GetColor(string name) { return properties.TryGetValue(name, out object v) && v is Color c ? c : Color.clear; }
        public void SetInt(string name, int value) { properties[name] = (float)value; }
        public int GetInt(string name) { return properties.TryGetValue(name, out object v) && v is float f ? (int)f : 0; }
    }

    public class Renderer : Component
    {
        Material[] list = new Material[0];
        HashSet<Material> instances = new HashSet<Material>();

        public bool enabled { get; set; } = true;

        internal override void ResetEngineState(GameObject go)
        {
            base.ResetEngineState(go);
            list = (Material[])list.Clone();
            instances = new HashSet<Material>();
        }

        /// <summary>The renderer's own copies of its materials, made on first use, as in Unity.</summary>
        public Material[] materials
        {
            get { Instance(); return (Material[])list.Clone(); }
            set { list = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        public Material material
        {
            get { Instance(); return list.FirstOrDefault(); }
            set { if (list.Length == 0) list = new Material[1]; list[0] = value; }
        }

        void Instance()
        {
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == null || instances.Contains(list[i])) continue;
                list[i] = new Material(list[i]) { name = list[i].name + " (Instance)" };
                instances.Add(list[i]);
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public LightShadows shadows { get; set; }
    }

    public class ReflectionProbe : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class TextMesh : Component
    {
        public Color color { get; set; } = Color.white;
    }

    public static class RenderSettings
    {
        static readonly Color defaultAmbient = new Color(0.212f, 0.227f, 0.259f, 1f);
        static Color ambient = defaultAmbient;

        /// <summary>In Unity ambientLight is another name for ambientSkyColor.</summary>
        public static Color ambientLight { get { return ambient; } set { ambient = value; } }
        public static Color ambientSkyColor { get { return ambient; } set { ambient = value; } }
        public static Material skybox { get; set; }

        internal static void Reset() { ambient = defaultAmbient; skybox = null; }
    }

    /// <summary>A movie: isPlaying from Play until Stop or until its duration has passed.</summary>
    public class MovieTexture : Texture
    {
        bool playing;
        float playStart;

        /// <summary>Read-only in Unity; the host may set it here.</summary>
        public float duration { get; set; } = 1f;

        public void Play() { if (isPlaying) return; playing = true; playStart = Time.unscaledTime; }
        public void Stop() { playing = false; }
        public bool isPlaying
        {
            get { float t = Time.unscaledTime - playStart; return playing && t >= 0f && t < duration; }
        }
    }
}
