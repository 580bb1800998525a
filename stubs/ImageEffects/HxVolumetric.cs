// Stand-in for the HxVolumetricLighting asset package: the camera effect, switched on and off
// through enabled (the effect itself is rendering). HxVolumetricLight and HxDummyLight are in
// TypeofOnly/HxVolumetric.cs.
using UnityEngine;

public class HxVolumetricCamera : MonoBehaviour { }
