// Stand-in for the atmospheric scattering and FV environment asset packages: components that only
// the typeof table of TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty.
using UnityEngine;

public class AtmosphericScattering : MonoBehaviour { }
public class FV_AtmosphericScattering : MonoBehaviour { }
public class FV_MergeTrees : MonoBehaviour { }
