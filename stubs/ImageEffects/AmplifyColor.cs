// Stand-in for the Amplify Color asset package: AmplifyColorEffect's LUT settings, plain fields
// (the effect itself is rendering).
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public Texture LutTexture;
    public float BlendAmount;
}

// A namespace exists for a using directive only if a type is in it: these markers hold the
// package's namespaces that the game names in usings only (Dependencies.cs).
namespace AmplifyColor { internal static class NamespaceMarker { } }
namespace AmplifyColor.VolumeBlending { internal static class NamespaceMarker { } }
