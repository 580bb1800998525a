/*
 * Wakes a monster once the player stays in this trigger. The first stay enables the animator.
 * After activeTime seconds, ActiveMonster shows the optional object, enables and starts momoAI
 * unless orgyMonster is set, and enables the watcher. For infinityStairsMonster it also allows
 * searching one second later.
 */
using UnityEngine;

public class MonsterActivator : MonoBehaviour {

    public MomoAI momoAI;
    public Animator animator;
    public GameObject activatedObject;

    public float activeTime = 1;

    bool triggerLock;
    public MomoWatcher watcher;
    public bool idleFirst;
    public bool orgyMonster;
    public bool infinityStairsMonster;

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player" && !triggerLock)
        {
            Invoke("ActiveMonster", activeTime);
            if (animator != null)
            {
                animator.enabled = true;
            }

            // triggerLock is never cleared, so only the first stay schedules the activation.
            triggerLock = true;
        }
    }

    void ActiveMonster()
    {
        if(activatedObject != null){
           activatedObject.SetActive(true);
        }
    
        if(!orgyMonster){
            momoAI.enabled = true;
            momoAI.GetALife(9,idleFirst);
        }
        
        if(watcher != null){
            watcher.enabled = true;
        }

        if(infinityStairsMonster){
            Invoke("SetSearch",1);
        }
    }

    void SetSearch(){
        momoAI.canSearch = true;
    }
}
