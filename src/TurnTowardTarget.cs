/*
 * Each frame, this object turns to face target at its own height, so it rotates only about the
 * vertical axis.
 */
using UnityEngine;

public class TurnTowardTarget : MonoBehaviour
{
    public Transform target;

    void Start()
    {

    }

    void Update()
    {
        Vector3 t = new Vector3(target.position.x, transform.position.y, target.position.z);
        transform.LookAt(t);
    }
}
