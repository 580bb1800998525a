// Stand-in for the Amplify Color asset package: components that only the typeof table of
// TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty.
using UnityEngine;

public class AmplifyColorTriggerProxy : MonoBehaviour { }
public class AmplifyColorTriggerProxy2D : MonoBehaviour { }
public class AmplifyColorVolume : MonoBehaviour { }
public class AmplifyColorVolume2D : MonoBehaviour { }
