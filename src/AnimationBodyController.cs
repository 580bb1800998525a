/*
 * Holds one inspector-assigned head Transform and has no behaviour of its own.
 */
using UnityEngine;

public class AnimationBodyController : MonoBehaviour
{
    public Transform head;
}
