/*
 * Teleports the player to relocationPoint on entering this trigger, hiding the move behind a
 * black-screen fade.
 */
using UnityEngine;

public class PlayerRelocator : MonoBehaviour
{
    public Transform relocationPoint;

    Transform playerTransform;
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            if(playerTransform == null)
            {
                playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
            }
            BlackScreen._instance.Fade(3, 1);
            // The move waits 1 s so the screen can fade first.
            Invoke("Relocate", 1f);
        }
    }

    void Relocate()
    {
        // Position and camera rotation are set between the TMP2 and TMP calls on the first-person
        // controller.
        SmartFPController.FirstPersonController.instance.TMP2();
        playerTransform.position = relocationPoint.position;
        Camera.main.transform.rotation = relocationPoint.rotation;
        SmartFPController.FirstPersonController.instance.TMP();
        BlackScreen._instance.Fade(3, 0);
       
    }
}
