using UnityEngine;
using System.Collections.Generic;

public class VoiceController : MonoBehaviour {

	public static VoiceController _instance;
	AudioSource audioSource;
	public List<AudioClip> takeDamage = new List<AudioClip> ();
	public List<AudioClip> death = new List<AudioClip> ();
	void Start()
	{
		_instance = this;
		audioSource = GetComponent<AudioSource>();
	}

	public void PlayAudio(AudioClip audioClip)
	{
		Stop ();
		// Source volume 0.5 and one-shot scale 0.5 give 0.25. The volume stays at 0.5 for later
		// clips.
		audioSource.volume = 0.5f;
		audioSource.PlayOneShot (audioClip, 0.5f);
	}
	public void PlayTiredness(AudioClip audioClip)
	{
		// Tiredness never interrupts another clip. Damage and death lines stop whatever is playing
		// first.
		if (!audioSource.isPlaying)
			audioSource.PlayOneShot (audioClip, 0.5f);
	}



	public void PlayDamageAudio()
	{
		Stop ();
		// Integer Random.Range excludes the max, so the index stays within the list.
		int randomID = Random.Range (0, takeDamage.Count);
		audioSource.PlayOneShot (takeDamage [randomID], 1f);
	}

	public void PlayDeathAudio()
	{
		Stop ();
		int randomID = Random.Range (0, death.Count);
		audioSource.PlayOneShot (death [randomID], 1f);
	}

	public void Stop()
	{
		if (audioSource.isPlaying)
			audioSource.Stop ();
	}


}
