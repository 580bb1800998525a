// Stand-in for the HxVolumetricLighting asset package: components that only the typeof table of
// TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty.
using UnityEngine;

public class HxVolumetricLight : MonoBehaviour { }
public class HxDummyLight : MonoBehaviour { }
