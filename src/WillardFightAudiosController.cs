using UnityEngine;

/// <summary>
/// The class name differs from the file name, and Unity needs these to match to attach a
/// MonoBehaviour.
/// </summary>
public class WillardFightAudiosController : MonoBehaviour
{
    public MusicBox musicBox;
}
