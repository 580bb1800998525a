/*
 * Rotates a shared platform when one of several consoles' levers is hit. HittedConsoleLever hides
 * the connected part and its particles, tells every other console to MoveToTargetTransform, and
 * starts a rotation toward the given Euler angles. connectedPart, and the particle when
 * setPartileParent is set, is parented to the platform so it turns with it. On arrival the end
 * sound plays, the loop stops, and the connected part reappears only if pipesExists was passed.
 */
using UnityEngine;
using System.Collections.Generic;

public class TripleConsoleController : MonoBehaviour
{
    public Transform platform;
    bool movingPlatform;
    float movingPlatformSpeed = 50f;
    Vector3 platfromRotationTarget;
    public Transform connectedPart;
    public ParticleSystem particle;

    bool pipesExists;

    [Header("Audio")]
    public AudioSource audioSourceStartEnd;
    [Header("Audio")]
    public AudioSource audioSourceLoop;
    public AudioClip startAudio, endAudio;

    public bool setPartileParent = true;

    public List<ConsoleController> consoleControllers = new List<ConsoleController>();

    void Update()
    {
        MovingPlatform();
    }

    void MovePlatform(Vector3 targetRotation)
    {
        if (platform != null)
        {
            audioSourceLoop.enabled = true;
            audioSourceStartEnd.PlayOneShot(startAudio, 1f);
            connectedPart.SetParent(platform);
            if (setPartileParent)
                particle.transform.SetParent(platform);
            platfromRotationTarget = targetRotation;
            movingPlatform = true;
        }
    }

    void MovingPlatform()
	{
        if (movingPlatform)
		{
            // At 50 degrees per second, a 90-degree turn takes about 1.8 s.
            platform.localEulerAngles = Vector3.MoveTowards(platform.localEulerAngles, platfromRotationTarget, Time.deltaTime * movingPlatformSpeed);
            // Angles read back from the rotation are not exact, so the rotations are compared as
            // Unity's Quaternion == does.
            if (Mathf.Abs(Quaternion.Dot(platform.localRotation, Quaternion.Euler(platfromRotationTarget))) > 0.999999f)
			{
                movingPlatform = false;
                if (pipesExists) ToogleConnectedPart(true);
                audioSourceStartEnd.PlayOneShot(endAudio, 1f);
                audioSourceLoop.enabled = false;
            }
		}
	}

	public void HittedConsoleLever (ConsoleController currentConsoleController, Vector3 target, bool pipesExists)
	{
        ToogleConnectedPart(false);
        foreach(ConsoleController c in consoleControllers)
		{
            if ((c != currentConsoleController)) c.MoveToTargetTransform();
		}
        this.pipesExists = pipesExists;
        MovePlatform(target);
    }

	void ToogleConnectedPart (bool enable)
	{
        particle.playOnAwake = false;
        var main = particle.main;
        main.prewarm = false;
        connectedPart.gameObject.SetActive(enable);
        if (enable)
        {              
            particle.Play();
            main.simulationSpeed = 1f;
            Color currentColor = main.startColor.color;
            main.startColor = new Color(currentColor.r, main.startColor.color.g, main.startColor.color.b, 1f);
        }
            
        else
        {
            // Stopping sets the start alpha to 0 and runs the remaining particles at ten times
            // speed; enabling restores speed 1 and alpha 1.
            particle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            Color currentColor = main.startColor.color;
            main.startColor = new Color(currentColor.r, main.startColor.color.g, main.startColor.color.b, 0f);
            main.simulationSpeed = 10f;
        }
    }
}
