/*
 * Plays a creature's chase music and its attack sound. The music calls go through MusicBox only
 * while the player state is normal, and stopping switches back to
 * MusicBox._instance.darkWorldClip. The attack sound is a one-shot on this object's own
 * AudioSource.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MonsterSoundsController : MonoBehaviour {
	public MusicBox musicBox;

	private AudioSource audioSource;

	[Header("Follow Audio")]
	public AudioClip followingEnviroAudio;

	[Header("Attack Audio")]
	public AudioClip rangeAttackAudio;

	private void Start () {
		audioSource = GetComponent<AudioSource>();
	}

	public void PlayFollowingMusic() {
		if(GameManager._instance.playerState == GameManager.PlayerState.normal && followingEnviroAudio != null) {
			musicBox.TurnUpWithTurnDownPrevious(followingEnviroAudio);
		}
	}

	public void StopFollowingMusic() {
		if (GameManager._instance.playerState == GameManager.PlayerState.normal) {
			musicBox.TurnUpWithTurnDownPrevious(MusicBox._instance.darkWorldClip);
		}
	}

	public void PlayRangedAttackAudio() {
		if(rangeAttackAudio != null) {
			audioSource.PlayOneShot(rangeAttackAudio);
		}
	}
}
