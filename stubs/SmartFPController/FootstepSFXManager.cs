// Stand-in for the SmartFPController package: the footstep sound interface and manager (plays
// step and landing clips through its AudioSource, quieter while crouched) and ILadder.
using UnityEngine;

namespace SmartFPController
{
    public interface IFootstepSFXManager
    {
        void PlayLandingSound(RaycastHit hit);
        void PlayFootStepSound(RaycastHit hit);
    }

    public interface ILadder { }

    [RequireComponent(typeof(AudioSource))]
    public class FootstepSFXManager : MonoBehaviour, IFootstepSFXManager
    {
        public AudioClip[] footstepSounds = new AudioClip[0];
        public AudioClip landingSound;
        public float volume = 1f;
        public float crouchVolume = 0.4f;

        int lastStep = -1;
        AudioSource source;
        AudioSource Source { get { if (source == null) source = GetComponent<AudioSource>(); return source; } }

        public void ChangeFootstepVolume(bool crouched)
        {
            if (Source != null) Source.volume = crouched ? volume * crouchVolume : volume;
        }

        public void PlayFootStepSound(RaycastHit hit)
        {
            AudioClip clip = null;
            if (footstepSounds != null && footstepSounds.Length > 0)
            {
                // The clips take turns (the package picks at random; this keeps the game's random
                // numbers untouched).
                lastStep = (lastStep + 1) % footstepSounds.Length;
                clip = footstepSounds[lastStep];
            }
            Play(clip);
        }

        public void PlayLandingSound(RaycastHit hit)
        {
            Play(landingSound != null ? landingSound : footstepSounds != null && footstepSounds.Length > 0 ? footstepSounds[0] : null);
        }

        void Play(AudioClip clip)
        {
            if (Source == null) return;
            if (clip != null) Source.clip = clip;
            Source.Play();
        }
    }
}
