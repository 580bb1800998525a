// Stand-in for the SmartFPController package: components that only the typeof table of
// TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty.
using UnityEngine;

namespace SmartFPController
{
    public class BodyAnimation : MonoBehaviour { }
    public class Ladder : MonoBehaviour, ILadder { }
}
