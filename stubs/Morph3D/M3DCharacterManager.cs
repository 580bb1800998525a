// Stand-in for the MORPH3D character package: the character manager's level of detail, a plain
// field (the mesh swap is rendering).
using UnityEngine;

namespace MORPH3D
{
    public class M3DCharacterManager : MonoBehaviour
    {
        public float currentLODLevel = 1f;
    }
}
