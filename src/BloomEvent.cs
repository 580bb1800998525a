/*
 * Ramps a Bloom effect up and back down in two timed phases. Start schedules StartBloom after
 * timeToActiveBloom seconds, and FixedUpdate eases bloomIntensity toward maxBloom. EndBloom then
 * swaps the two optional objects and eases the bloom back to 0, after which the easing stops.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/*sole responsibility: control bloom*/ 
public class BloomEvent : MonoBehaviour
{
    //public    
    public Bloom bloom;
    public ParticleSystem particle;
    public float maxBloom = 12f;
    public float timeToActiveBloom = 8f;

    [Header("Objects")]
    public GameObject activatedObject;
    public GameObject disactivatedObject;

    //private
    float timeStartedLerping;
    float bloomTarget;
    bool isLerping;
    bool endEffect;

    float timeTakenDuringLerp = 1f;


    void Start()
    {
        if (particle != null)
            ChangeParticleColor(1f);

        Invoke("StartBloom", timeToActiveBloom);
    }


    void ChangeParticleColor(float alpha)
    {
        var main = particle.main;
        var c = main.startColor.color;
        // Only alpha changes; the particle's red, green and blue are kept.
        main.startColor = new Color(c.r, main.startColor.color.g, main.startColor.color.b, alpha);
    }


    void StartBloom()
    {
        MadnessEffect._instance.SetMandessPointsToZero();

        bloomTarget = maxBloom;
        // Resetting to 0 before enabling makes each rise start from no bloom.
        bloom.bloomIntensity = 0f;
        bloom.enabled = true;

        timeStartedLerping = Time.time;
        isLerping = true;
    }


    void EndBloom()
    {
        bloomTarget = 0f;

        if (activatedObject != null)
            activatedObject.SetActive(true);
        if (disactivatedObject != null)
            disactivatedObject.SetActive(false);

        timeStartedLerping = Time.time;
        isLerping = true;
        endEffect = true;
    }


    void FixedUpdate()
    {
        if(isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // t is elapsed seconds / 50, applied to the current value, so at 2 s each step moves
            // 4% of the remaining distance.
            bloom.bloomIntensity = Mathf.Lerp(bloom.bloomIntensity, bloomTarget, percentageComplete / 50f);

            // Each phase lasts 3.5 s, and the Bloom component stays enabled after the fall.
            if (percentageComplete >= 3.5f)
                if (endEffect)
                    isLerping = false;
                else
                    EndBloom();
        }
    }
}
