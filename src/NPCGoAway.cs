/*
 * Once the player enters the trigger, waits eventTime, sets the animator's StartEvent bool and
 * plays any audio, then after timeToDeactiveNPC hides the animator's GameObject; with the defaults
 * that is 6 seconds after entry.
 */
using UnityEngine;

public class NPCGoAway : MonoBehaviour
{
    public Animator animator;
    public AudioSource audioSource;

    bool triggerBlockade;
    public float eventTime = 2;
    public float timeToDeactiveNPC = 4;

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && !triggerBlockade)
        {
            Invoke("ActiveEvent", eventTime);

            triggerBlockade = true;
        }
    }

    //Active Event
    void ActiveEvent()
    {
        animator.SetBool("StartEvent", true);
        Invoke("DeactiveNPC", timeToDeactiveNPC);

        //play audio if there is one
        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    //Deactive NPC
    void DeactiveNPC()
    {
        animator.gameObject.SetActive(false);
    }
}
