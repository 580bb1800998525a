// Stand-in for the UMA character package: UMAData with the character's Animator (the game's copy
// of UMARemoveComponents reads it).
using UnityEngine;

namespace UMA
{
    public class UMAData : MonoBehaviour
    {
        public Animator animator;
    }
}

// A namespace exists for a using directive only if a type is in it (Dependencies.cs uses nothing
// from this one).
namespace UMA.Examples { internal static class NamespaceMarker { } }
