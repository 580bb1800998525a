/*
 * Kills the player on first entry unless the item neededItemId is owned; with the item, nothing
 * happens and the trigger stays armed.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
    public Transform enemy;
    public AudioSource eventAudioEffect;
    public int neededItemId;
    bool triggerEntered;

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && !triggerEntered)
        {
            bool ownedItem = ItemsDB._instance.CheckOwnedItem(neededItemId);
            if (!ownedItem)
            {
                if (eventAudioEffect != null)
                {
                    eventAudioEffect.Play();
                }
                // Clearing the clip stops GameOver from playing its death sound for this kill.
                GameManager._instance.deathAudioClip = null;
                PlayerController._instnace.TakeDamage(enemy, 11);
                triggerEntered = true;
            }
        }
    }
}
