// Stand-in for the Unluck flocking asset package: the component that only the typeof table of
// TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty.
using UnityEngine;

public class FlockChildSound : MonoBehaviour { }
