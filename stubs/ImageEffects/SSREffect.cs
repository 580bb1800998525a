// Stand-in for the screen space reflections asset package: the camera effect, switched on and off
// through enabled (the effect itself is rendering).
using UnityEngine;

public class SSREffect : MonoBehaviour { }
