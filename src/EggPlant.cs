/*
 * Opens a cluster of plants when the scene starts and reacts while the player stands in its
 * trigger. Start records each plant's local z as its closed depth and that plus 0.023 as its open
 * depth, then FixedUpdate eases positions and scales toward the chosen targets. Entering adds
 * madness points, speeds up the animator and brightens the particles; staying adds points every
 * three seconds, and leaving calms both.
 */
using System.Collections.Generic;
using UnityEngine;

public class EggPlant : MonoBehaviour
{
    [Header("Particle System")]
    public ParticleSystem particle;

    private Animator animator;

    private float timeTakenDuringLerp = 1f;

    private float timeStartedLerping;
    private float speedCalm = 1f;
    private float speedFurious = 5f;
    private float triggerTimer = 0;

    private float targetScale;
    private bool isLerping;
    private bool isClosed;


    private float[] zOpen;
    private float[] zClose;
    private float[] targets;


    [Header("Madness")]

    public int addedMadnessPoints = 4;

    /// <summary>
    /// Holds the first child of each direct child; its indexes line up with zOpen, zClose and
    /// targets.
    /// </summary>
    private List<Transform> plants = new List<Transform>();

    private void Start()
    {
        animator = GetComponent<Animator>();

        for (int i = 0; i < transform.childCount; i++)
        {
            plants.Add(transform.GetChild(i).GetChild(0));
        }

        zClose = new float[plants.Count];
        for (int i = 0; i < plants.Count; i++)
        {
            zClose[i] = plants[i].transform.localPosition.z;
        }

        zOpen = new float[plants.Count];
        for (int i = 0; i < plants.Count; i++)
        {
            zOpen[i] = plants[i].transform.localPosition.z + 0.023f;
        }

        Open();
    }

    private void Open()
    {
        targetScale = 1.7f;
        targets = zOpen;
        timeStartedLerping = Time.time;
        isLerping = true;

    }

    private void Close()
    {
        ChangeParticleAlpha(0f);

        targetScale = 1f;
        targets = zClose;
        timeStartedLerping = Time.time;
        isLerping = true;

    }

    private void ChangeParticleAlpha(float alpha)
    {
        // The main module forwards writes to the particle system, so reassigning startColor keeps
        // red, green and blue and replaces only alpha.
        var main = particle.main;
        Color color = new Color(main.startColor.color.r, main.startColor.color.g, main.startColor.color.b, alpha);
        main.startColor = color;
    }

    private void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            for (int i = 0; i < transform.childCount; i++)
            {
                // Each step lerps from the current value by elapsed seconds / 50, so the pull
                // grows over time: 0.02 after one second and 0.06 after three, easing toward the
                // target without landing on it exactly.
                plants[i].localPosition = Vector3.Lerp(plants[i].localPosition, new Vector3(plants[i].localPosition.x, plants[i].localPosition.y, targets[i]), percentageComplete / 50);
                // Scale is applied to the plant's own first child: 1.7 when open, 1 when closed.
                plants[i].GetChild(0).localScale = Vector3.Lerp(plants[i].GetChild(0).localScale, new Vector3(targetScale, targetScale, targetScale), percentageComplete / 50);
            }

            // Elapsed time is measured in units of timeTakenDuringLerp (1 s), so the easing runs
            // for three seconds.
            if (percentageComplete >= 3)
            {
                isLerping = false;
            }
        }
    }

    private void ChangeAnimatorSpeed(float speed)
    {
        animator.speed = speed;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            MadnessEffect._instance.AddMadnessPoints(addedMadnessPoints);
            ChangeAnimatorSpeed(speedFurious);
            ChangeParticleAlpha(0.8f);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            triggerTimer += Time.deltaTime;
            // The timer accumulates while the player stays, so after just over three seconds in
            // the trigger points are added again and the timer restarts from zero.
            if (triggerTimer > 3)
            {
                MadnessEffect._instance.AddMadnessPoints(addedMadnessPoints);
                triggerTimer = 0;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" && isClosed == false)
        {
            triggerTimer = 0;
            ChangeAnimatorSpeed(speedCalm);
            ChangeParticleAlpha(0.1f);
        }
    }
}
