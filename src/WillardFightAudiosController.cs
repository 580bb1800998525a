/*
 * Holds a reference to a MusicBox and has no behaviour of its own.
 */
using UnityEngine;

public class WillardFightAudiosController : MonoBehaviour
{
    public MusicBox musicBox;
}
