/*
 * Two seconds after Start, sets the level of detail on an M3DCharacterManager on this object, if
 * there is one.
 */
using MORPH3D;
using UnityEngine;

public class MorphLOD : MonoBehaviour {

    M3DCharacterManager m3D;

    public float LOD = 1;

    void Start()
    {
       Invoke("ChangeLOD",2);
    }

    void ChangeLOD()
    {
        if(GetComponent<M3DCharacterManager>())
        {
            m3D = GetComponent<M3DCharacterManager>();
            m3D.currentLODLevel = LOD;
        }
    }
}
