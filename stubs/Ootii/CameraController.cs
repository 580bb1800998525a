// Stand-in for the ootii Camera Controller package: the camera rig component, switched on and off
// through enabled (its camera motion is not used).
using UnityEngine;

namespace com.ootii.Cameras
{
    public class CameraController : MonoBehaviour { }
}

// A namespace exists for a using directive only if a type is in it (MenuManger_1.cs uses nothing
// from this one).
namespace com.ootii.Input { internal static class NamespaceMarker { } }
