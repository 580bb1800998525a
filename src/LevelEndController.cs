/*
 * Component with empty Start and Update; it has no behaviour.
 */
using UnityEngine;

public class LevelEndController : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
