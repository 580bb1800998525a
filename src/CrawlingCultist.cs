/*
 * When the player enters this trigger, fires the crawl animation once, then removes this
 * component.
 */
using UnityEngine;

public class CrawlingCultist : MonoBehaviour
{
    public Animator animator;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            //start crawling animation
            animator.SetTrigger("Start");

            Destroy(this);
        }
    }
}
