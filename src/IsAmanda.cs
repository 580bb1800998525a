/*
 * Sets the player up for this character at start: no history panel, no running or crouching, a
 * custom controller height and a replaced groan clip pool. Five seconds later it turns on
 * activatedObjects one at a time, three seconds apart, then destroys its own GameObject. With
 * three objects they appear at 5, 8 and 11 seconds, and the destroy happens at 14.
 */
using System.Collections.Generic;
using UnityEngine;

public class IsAmanda : MonoBehaviour
{
    public GameObject player;
    public List<AudioClip> fearAudioClips;
    private CharacterController cc;
    private SmartFPController.FirstPersonController fpc;

    public float height = 3f;
    public float cameraOffset = 0.25f;

    public List<GameObject> activatedObjects = new List<GameObject>();
    private int i;

    void Start()
    {
        cc = player.GetComponent<CharacterController>();
        fpc = player.GetComponent<SmartFPController.FirstPersonController>();
        FindObjectOfType<GameManager>().canOpenHistoryPanel = false;
        fpc.canRun = false;
        fpc.canCrouch = false;
        cc.height = height;
        MadnessEffect._instance.groansPool1 = fearAudioClips;
        MadnessEffect._instance.isAmanda = true;
        Invoke(nameof(ActiveObject), 5f);
    }

    private void ActiveObject()
    {
        if (i < activatedObjects.Count)
        {
            activatedObjects[i].SetActive(true);
            i++;
            Invoke(nameof(ActiveObject), 3f);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
