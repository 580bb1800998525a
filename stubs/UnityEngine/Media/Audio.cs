// Stand-in for the Unity engine's audio: AudioSource (keeps clip, volume, loop; isPlaying follows
// the clip's length in unscaled time, held while AudioListener.pause), AudioListener, AudioMixer.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        float volumeValue = 1f;
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>Every clip that PlayOneShot played, in order, and how many times Play started
        /// the source: the stand-in's own record, for the host to read.</summary>
        public List<AudioClip> OneShots { get; private set; } = new List<AudioClip>();
        public int PlayCount { get; private set; }

        AudioClip playing;
        float playStart;
        List<float> oneShotEnds = new List<float>();

        internal override void ResetEngineState(GameObject go)
        {
            base.ResetEngineState(go);
            playing = null;
            PlayCount = 0;
            OneShots = new List<AudioClip>();
            oneShotEnds = new List<float>();
        }

        // A source stops when it is disabled or its object deactivated, and plays on enable if
        // playOnAwake, as in Unity. A disabled source does not play.
        internal override void OnActivated()
        {
            base.OnActivated();
            Stop();
            if (playOnAwake && Runs) Play();
        }
        internal override void OnDeactivated() { base.OnDeactivated(); Stop(); }

        public void Play()
        {
            if (!Runs) return;
            PlayCount++;
            playing = clip;
            playStart = AudioListener.Clock;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!Runs || clip == null) return;
            OneShots.Add(clip);
            oneShotEnds.Add(AudioListener.Clock + clip.length);
        }

        public void Stop() { playing = null; oneShotEnds.Clear(); }

        public bool isPlaying
        {
            get
            {
                if (!Runs) return false;
                float now = AudioListener.Clock;
                oneShotEnds.RemoveAll(end => end <= now);
                if (playing != null && !loop && now - playStart >= playing.length) playing = null;
                return oneShotEnds.Count > 0 || playing != null;
            }
        }
    }

    public class AudioListener : Behaviour
    {
        static bool paused;
        static float pausedSince, pausedTotal;

        /// <summary>Pauses all audio: the sources' clocks hold still while it is true.</summary>
        public static bool pause
        {
            get { return paused; }
            set
            {
                if (value == paused) return;
                if (value) pausedSince = Time.unscaledTime; else pausedTotal += Time.unscaledTime - pausedSince;
                paused = value;
            }
        }

        /// <summary>The audio clock: unscaled seconds of play, less the time spent paused.</summary>
        internal static float Clock { get { return (paused ? pausedSince : Time.unscaledTime) - pausedTotal; } }

        internal static void Reset() { paused = false; pausedSince = pausedTotal = 0f; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }
}
