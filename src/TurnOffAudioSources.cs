using UnityEngine;
using System.Collections.Generic;

public class TurnOffAudioSources : MonoBehaviour {
	public bool atStart;
	public List<AudioSource> audioSources = new List<AudioSource>();
	float timeStartedLerping;
	float timeTakenDuringLerp = 1f;
	bool isLerping;
	bool lockTrigger;
	float speed = 30;
	void Start ()
	{
		if (atStart)
		{
			Turn ();
		}
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && !lockTrigger)
		{
			Turn ();
			lockTrigger = true;
		}
	}
	void Update()
	{
		if (isLerping)
		{
			float timeSinceStarted = Time.time - timeStartedLerping;
			float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
			
			foreach (AudioSource source in audioSources)
			{
				// Lerps from the current volume, so the fade compounds each frame; the step
				// fraction grows from 0 to 3.2/30, about 0.11.
				source.volume = Mathf.Lerp (source.volume, 0f, percentageComplete/speed);
			}
			// With a one-second lerp time the fade stops after 3.2 seconds. Only this component is
			// removed, and the volumes stay where they ended.
			if (percentageComplete >= 3.2f) 
			{
				isLerping = false;
				Destroy (this);
			}
		}
	}
	public void Turn()
	{
		timeStartedLerping = Time.time;
		isLerping = true;
	}
}
