// Stand-in for the Decalicious asset package (ThreeEyedGames): the component that only the typeof
// table of TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty.
using UnityEngine;

namespace ThreeEyedGames
{
    public class Decal : MonoBehaviour { }
}
