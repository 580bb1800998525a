/*
 * Applies up to three independent random effects to this object's Light, each switched by a public
 * flag: on/off flicker, drift around the starting position, and intensity pulsing. Flicker
 * reschedules itself with Invoke. Drift and pulsing advance in FixedUpdate and pick a fresh random
 * target whenever the previous one is reached. switchBlockade records that a flicker chain is
 * running, so toggling switching at runtime starts or stops the chain and leaves the light on when
 * stopped.
 */
using UnityEngine;

public class LightController : MonoBehaviour
{
    /// <summary>
    /// LIGHT SWITCHING
    /// </summary>
    Light myLight;
    public float minSwitchingTime = 0.1f;
    public float maxSwitchingTime = 1.2f;
    public bool switching;
    private GameObject activatedMesh;
    private GameObject disactivatedMesh;
    private bool switchBlockade;

    /// <summary>
    /// POSITION SHIFTING
    /// </summary>
    public bool moving;
    public float minShift = 0.1f;
    public float maxShift = 2f;
    private Vector3 startPos;
    private bool moveBlockade;

    float _timeStartedLerping2;
    Vector3 _startPosition3;
    Vector3 _endPosition2;
    public float shiftSpeed = 3;
    public float timeTakenDuringLerp2 = 1f;
    float rX, rY, rZ;

    /// <summary>
    /// INTENSITY PULSING
    /// </summary>
    public bool intensityPulsing;
    public float minIntensity = 0.1f;
    public float maxIntesity = 2f;
    float startIntensity;
    float targetTimeIntensity;
    float targetIntensity;
    public float minPulsingSpeed = 0.1f;
    public float maxPulsingSpeed = 1.2f;
    float timeStartedLerpingPulsing;
    float timeTakenDuringLerpPulsing = 1f;

    void Start()
    {
        myLight = GetComponent<Light>();
        startPos = transform.position;

        // Mesh swapping uses the first two children and happens only when there are at least two.
        if (transform.childCount > 1)
        {
            activatedMesh = transform.GetChild(0).gameObject;
            disactivatedMesh = transform.GetChild(1).gameObject;
        }

        if (switching)
        {
            Switch();
            switchBlockade = true;
        }
        if (moving)
        {
            Move();
        }
        if (intensityPulsing)
        {
            Pulse();
        }       
    }

    void Switch()
    {
        if (switching)
        {
            float r = Random.Range(minSwitchingTime, maxSwitchingTime);
            myLight.enabled = !myLight.isActiveAndEnabled;

            if(activatedMesh && disactivatedMesh)
            {
                // Child 0 is shown while the light is off, child 1 while it is on.
                activatedMesh.SetActive(!myLight.isActiveAndEnabled);
                disactivatedMesh.SetActive(myLight.isActiveAndEnabled);
            }

            // Each call queues the next after a random delay; once switching is false, no new call
            // is queued.
            Invoke("Switch", r);
        }   
    }

    void Pulse()
    {
        float r = Random.Range(minIntensity, maxIntesity);
        targetIntensity = r;
        float s = Random.Range(minPulsingSpeed, maxPulsingSpeed);
        targetTimeIntensity = s;

        startIntensity = myLight.intensity;
        timeStartedLerpingPulsing = Time.time;
    }

    void Pulsing()
    {
        if (intensityPulsing)
        {
            float timeSinceStarted = Time.time - timeStartedLerpingPulsing;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerpPulsing;

            // The factor is elapsed time over targetTimeIntensity. With a target time of 0.5 s,
            // the intensity is halfway at 0.25 s, and the next pulse starts from the reached value
            // at 0.5 s.
            myLight.intensity = Mathf.Lerp(startIntensity, targetIntensity, (percentageComplete / targetTimeIntensity));

            if (percentageComplete >= targetTimeIntensity)
            {
                Pulse();
            }
        }
    }

    void Move()
    {
        rX = Random.Range(minShift, maxShift);
        rY = Random.Range(minShift, maxShift);
        rZ = Random.Range(minShift, maxShift);

        _startPosition3 = transform.position;
        // Offsets are added to the original position, not the current one, so each axis stays
        // between minShift and maxShift above startPos.
        _endPosition2 = new Vector3(startPos.x + rX, startPos.y + rY, startPos.z + rZ);
        _timeStartedLerping2 = Time.time;
    }

    void Moving()
    {
        if (moving)
        {
            float timeSinceStarted = Time.time - _timeStartedLerping2;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp2;

            // With the defaults 1 and 3, a drift takes 3 s, starting from wherever the light was.
            transform.position = Vector3.Lerp(_startPosition3, _endPosition2, (percentageComplete / shiftSpeed));

            if(percentageComplete >= shiftSpeed)
            {
                Move();
            }
        }
    }

    void FixedUpdate()
    {      
        if (switching && !switchBlockade)
        {
            Switch();
            switchBlockade = true;
        }
        else if(!switching && switchBlockade)
        {
            switchBlockade = false;
            myLight.enabled = true;
        }

        Pulsing();
        Moving();
    }
}
