// Stand-in for the SmartFPController package: the footstep sound interface and manager (plays its
// AudioSource for a step or a landing, quieter while crouched) and ILadder.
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
        public float volume = 1f;
        public float crouchVolume = 0.4f;

        AudioSource source;
        AudioSource Source { get { if (source == null) source = GetComponent<AudioSource>(); return source; } }

        public void ChangeFootstepVolume(bool crouched)
        {
            if (Source != null) Source.volume = crouched ? volume * crouchVolume : volume;
        }

        // The package picks a step or landing clip from its own lists; the game sets none, so the
        // source plays the clip it has.
        public void PlayFootStepSound(RaycastHit hit) { Play(); }

        public void PlayLandingSound(RaycastHit hit) { Play(); }

        void Play()
        {
            if (Source != null) Source.Play();
        }
    }
}
