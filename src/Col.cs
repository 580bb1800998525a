/*
 * The collision-enter handler is empty, so contacts with this object run no code.
 */
using UnityEngine;

public class Col : MonoBehaviour {

    private void OnCollisionEnter(Collision col)
    {
    }
}
