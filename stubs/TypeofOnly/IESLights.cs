// Stand-in for the IES Lights asset package: components that only the typeof table of
// TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty.
using UnityEngine;

namespace IESLights
{
    public class IESToSpotlightCookie : MonoBehaviour { }
    public class IESToCubemap : MonoBehaviour { }
    public class IESConverter : MonoBehaviour { }
}
