/*
 * Closes a door when the player first enters the trigger and schedules follow-up events: blood at
 * 22 s, the first child object at npcTakingTime, and doorLocker hidden at 36 s. FixedUpdate swings
 * the door back to the rotation recorded in Start, plays its clip once and then locks it by adding
 * LockedDoor.
 */
using UnityEngine;

public class BoltTriggerEvent : MonoBehaviour
{
    public Transform door;
    public GameObject blood;
    public BoltController boltController;

    bool triggerLock;

    Quaternion closedRot;

    bool isLerping;
    float timeStartedLerping;

    float timeTakenDuringLerp = 1f;
    public GameObject doorLocker;

    public AudioSource doorClip;
    bool doorPlayerClip;

    public float npcTakingTime = 3f;


    void Start()
    {
        // The door's rotation at Start is taken as its closed pose.
        closedRot = door.rotation;

        if (blood != null)
            blood.SetActive(false);
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !triggerLock)
        {
            CloseDoor();
            Invoke("ActiveBlood", 22f);
            triggerLock = true;
            Invoke("ActiveNPCTaking", npcTakingTime);
            Invoke("DoorLocker", 36f);
        }
    }

    void DoorLocker()
    {
        doorLocker.SetActive(false);
    }

    void ActiveNPCTaking()
    {
        // Needs this object to have at least one child.
        transform.GetChild(0).gameObject.SetActive(true);
    }


    void ActiveBlood()
    {
        if (blood != null)
            blood.SetActive(true);
    }


    void CloseDoor()
    {
        door.GetComponent<Door>().HandleDown();

        timeStartedLerping = Time.time;
        isLerping = true;
    }


    private void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // Lerps from the current rotation with t equal to elapsed seconds, for example 0.1 at
            // 0.1 s, so the door is nearly closed well before t reaches 1.
            door.rotation = Quaternion.Lerp(door.rotation, closedRot, percentageComplete);

            if (percentageComplete > 0.2f & !doorPlayerClip)
            {
                doorClip.Play();
                doorPlayerClip = true;
            }


            if (percentageComplete > 0.5f)
            {
                door.GetComponent<Door>().HandleUp();
                door.gameObject.AddComponent<LockedDoor>();
                isLerping = false;
            }
        }
    }
}
