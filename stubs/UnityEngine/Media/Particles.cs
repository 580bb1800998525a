// Stand-in for the Unity engine's particles: ParticleSystem (isPlaying after Play until Stop; the
// main module's settings are kept), ParticleSystemStopBehavior, the legacy ParticleEmitter.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        bool playing, playOnAwakeValue = true, prewarmValue;
        float simulationSpeedValue = 1f;
        MinMaxGradient startColorValue = new MinMaxGradient(Color.white);

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { this.color = color; }
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        /// <summary>A view of the system's settings, as in Unity: a copy writes through to the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public bool prewarm { get { return system.prewarmValue; } set { system.prewarmValue = value; } }
            public float simulationSpeed { get { return system.simulationSpeedValue; } set { system.simulationSpeedValue = value; } }
            public MinMaxGradient startColor { get { return system.startColorValue; } set { system.startColorValue = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        // The Unity 5 properties that the main module replaced.
        public bool playOnAwake { get { return playOnAwakeValue; } set { playOnAwakeValue = value; } }
        public Color startColor { get { return startColorValue.color; } set { startColorValue = value; } }

        public bool isPlaying { get { return playing && Runs; } }

        internal override void ResetEngineState(GameObject go) { base.ResetEngineState(go); playing = false; }

        internal override void OnActivated()
        {
            base.OnActivated();
            if (playOnAwakeValue) playing = true;
        }
        internal override void OnDeactivated() { base.OnDeactivated(); playing = false; }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) if (ps.Runs) ps.playing = true;
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.playing = false;
        }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
    }

    /// <summary>The legacy particle emitter (Unity 4): only its emit switch is kept.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }
    public class EllipsoidParticleEmitter : ParticleEmitter { }
}
