/*
 * After delay seconds, either enables this object's AudioSource or, with toMusicBox set, hands its
 * clip and loop flag to the MusicBox instance.
 */
using UnityEngine;

/*sole responsibilty: playing audio clip after the character appeared
* or play clip with delay */ 
public class AudioSourceDelayer : MonoBehaviour
{
    public float delay = 1.04f;
    public bool toMusicBox;
    public bool loop;


    void Start()
    {
        Invoke("EnableAudioSource", delay);
    }


    void EnableAudioSource()
    {
        if (!toMusicBox)
            GetComponent<AudioSource>().enabled = true;
        else
            if (MusicBox._instance != null)    
        {
            MusicBox._instance.Looping(loop);
            MusicBox._instance.TurnUpInstant(GetComponent<AudioSource>().clip);
        }
    }


    void OnDisable()
    {
        // Cancels the pending call so it does not fire after the component is disabled.
        if (IsInvoking("EnableAudioSource"))
            CancelInvoke("EnableAudioSource");
    }
}
