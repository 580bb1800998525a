using UnityEngine;

/// <summary>
/// Raises the player's madness when the object is seen on screen with no obstruction, when the
/// player enters its trigger, or once at start, capping how many points this object gives.
/// </summary>
public class Madness : MonoBehaviour
{
    //add madness points to madness controller
    public int madnessPoints = 3;
    //maximum of madness points which can be received by this object
    public int maxMadnessPoints = 4;
    //watching time counter
    private float watchingTime = 0.0f;
    //time to make madness again in case when player see the object
    private float timeToHitAgain = 3.0f;
    //received madness points by this object
    private int receivedMadnessPoints = 0;
    //will be audio source for hit by strong otherweis will be object trigger sound
    public AudioSource audioSourceHitStrong;
    public AudioClip hitStrongClip;
    //will make madness strong on hit by audio source (for example trigger sound would be NOT strong)
    public bool strongHit = false;
    //will make madness only on trigger (not on view)
    public bool onlyOnTrigger = false;
    //lock trigger what do not make madness twice or more times (trigger is calling twice)
    private bool triggerLock = false;
    //this madness will be used only once
    public bool once = false;
    //true when we see the object
    private bool inView = false;
    //if true this object will give player madness points at start (and destroy itself)
    public bool atStart = false;
    public Camera cam;
    //if true, the first sight of the object makes a madness hit
    private bool notSeenYet = true;
    //first time seen object
    private bool firstSeen = false;

    void Start()
    {
        // MadnessEffect must already exist here because its instance is used without a null check.
        if (atStart)
        {
            MadnessEffect._instance.AddMadnessPoints(madnessPoints);
            // Destroying the component stops Update and the trigger from adding points a second
            // time.
            Destroy(this);
        }

        if (MadnessEffect._instance != null)
        {
            timeToHitAgain = MadnessEffect._instance.MakeMadnessAgain;
        }
    }

    //madness entering the trigger
    void OnTriggerEnter(Collider other)
    {
        // triggerLock blocks a second OnTriggerEnter in the same frame before Destroy takes
        // effect.
        if (other.tag == "Player" && !triggerLock)
        {
            MadnessEffect._instance.AddMadnessPoints(madnessPoints);
            triggerLock = true;
            Destroy(this);
        }
    }

    //when we see the object we will get madness
    void Update()
    {
        if (!onlyOnTrigger)
        {
            Vector3 position = transform.position;

            Vector3 screenPoint = cam.WorldToScreenPoint(position);
            // The object counts as visible only inside the screen bounds and in front of the
            // camera, where z is greater than zero.
            if (screenPoint.x > 0 && screenPoint.x < cam.pixelWidth && screenPoint.y > 0 && screenPoint.y < cam.pixelHeight && screenPoint.z > 0)
            {
                // Any collider between the object and the camera blocks sight, including a
                // collider on the object itself.
                if (!Physics.Linecast(position, cam.transform.position))
                {
                    //time seeing the object
                    watchingTime += Time.deltaTime;

                    //if we are seeing the object longer than make madness time add madness points to controller
                    if (watchingTime >= timeToHitAgain)
                    {
                        if (receivedMadnessPoints < maxMadnessPoints)
                        {
                            // Caps this object's total at maxMadnessPoints; with received 3,
                            // madnessPoints 3 and max 4, only 1 more point is recorded.
                            int points = receivedMadnessPoints + madnessPoints;

                            if (points > maxMadnessPoints)
                            {
                                points = maxMadnessPoints - receivedMadnessPoints;
                                receivedMadnessPoints += points;

                                CountMadness();
                            }
                            else
                            {
                                receivedMadnessPoints += madnessPoints;
                                CountMadness();
                            }
                        }
                        else
                        {
                            // Once this object's cap is reached, the hit still runs; CountMadness
                            // then limits what is added using the global total.
                            CountMadness();
                        }

                        watchingTime = 0.0f;
                    }

                    //if first time seen increaso madness point even when watching time is not higher that time to hit again
                    if (firstSeen)
                    {
                        // Coming back into view triggers a hit right away, without waiting for a
                        // full watching period.
                        CountMadness();
                        firstSeen = false;
                    }

                    if (!inView)
                    {
                        inView = true;
                    }

                    if(notSeenYet)
                    {
                        // The first sighting adds madnessPoints to this object's total before the
                        // hit, so a strong hit passes that total on.
                        receivedMadnessPoints += madnessPoints;

                        if (!strongHit)
                        {
                            CountMadness();
                        }
                        else
                        {
                            //madness strong hit
                            MadnessEffect._instance.StrongHit(receivedMadnessPoints);
                        }

                        notSeenYet = false;

                        //play sound
                        if (audioSourceHitStrong != null && hitStrongClip != null)
                        {
                            audioSourceHitStrong.PlayOneShot(hitStrongClip, 1.0f);

                            if(GetComponent<TipController>())
                            {
                                GetComponent<TipController>().SetTip(1);
                            }
                        }
                    }
                }
            }
            else
            {
                // Leaving view resets the timer and arms the next first-seen hit.
                if (inView)
                {
                    firstSeen = true;
                    watchingTime = 0.0f;
                    inView = false;
                }
            }
        }
    }

    private void CountMadness()
    {
        // Caps using the global madness total: with 3 global, madnessPoints 3 and max 4, only 1
        // point is added.
        int points = MadnessEffect._instance.MandessPoints;

        if (points < maxMadnessPoints)
        {
            int pointsToAdd = points + madnessPoints;

            if (pointsToAdd > maxMadnessPoints)
            {
                pointsToAdd = maxMadnessPoints - points;

                MadnessEffect._instance.AddMadnessPoints(pointsToAdd);
            }
            else
            {
                MadnessEffect._instance.AddMadnessPoints(madnessPoints);
            }
        }
        else
        {
            // Adding zero still restarts the effect and the decay timer, so the visuals pulse
            // again.
            MadnessEffect._instance.AddMadnessPoints(0);
        }

        if (once)
        {
            Destroy(this);
        }
    }
}
