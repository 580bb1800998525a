using UnityEngine;

/*sole responsibility: make animation start with 
* delay time required by artist*/ 
public class AnimationDelayer : MonoBehaviour
{
    public float animationDelay = 0.1f;

    Animator animator;


    void Start()
    {
        animator = GetComponent<Animator>();
        // The animator is off from Start until animationDelay seconds have passed, so the clip
        // begins late.
        animator.enabled = false;

        Invoke("EnableAnimator", animationDelay);
    }


    void EnableAnimator()
    {
        animator.enabled = true;
    }

}
