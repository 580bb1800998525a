// Stand-in for the Unity engine: components named only by the typeof table in
// src/TalvoRia/SafeRemoveComponent/Dependencies.cs; empty.
namespace UnityEngine
{
    public sealed class MeshFilter : Component { }
    public sealed class Canvas : Behaviour { }
    public sealed class CanvasRenderer : Component { }
    public sealed class FlareLayer : Behaviour { }
    public sealed class GUILayer : Behaviour { }
    public sealed class GUITexture : Behaviour { }
}
