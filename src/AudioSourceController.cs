/*
 * Moves an AudioSource's volume toward targetVolume at speed units per second. It starts in Start
 * when atStart is set, or when the player enters the trigger.
 */
using UnityEngine;

/*sole responsibility: change audio source volume*/ 
public class AudioSourceController : MonoBehaviour
{
    //public
    public AudioSource audioSource;
    public float targetVolume;
    public bool atStart;

    public float speed = 1f;

    //private
    bool changingVolume;


    void Start()
    {
        if (atStart)
            changingVolume = true;
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
            changingVolume = true;
    }


    void Update()
    {
        if(changingVolume)
        {
            audioSource.volume = Mathf.MoveTowards(audioSource.volume, targetVolume, Time.deltaTime * speed);

            // Stops once the volume is within 0.01 of the target; for example, speed 1 from 0 to
            // 0.5 takes about 0.5 s.
            if (audioSource.volume >= targetVolume - 0.01f && audioSource.volume <= targetVolume + 0.01f)
                changingVolume = false;
        }
    }
}
