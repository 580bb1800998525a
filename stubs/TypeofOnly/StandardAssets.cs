// Stand-in for Unity Standard Assets: components that only the typeof table of
// TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty (the image effect bases are the bases
// of the effects in ImageEffects/StandardAssetsImageEffects.cs).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Empty and without attributes here, while in Standard Assets this base and ImageEffectBase
    /// both carry RequireComponent(typeof(Camera)), so the effects deriving from them need a
    /// Camera.
    /// </summary>
    public class PostEffectsBase : MonoBehaviour { }
    public class ImageEffectBase : MonoBehaviour { }
    public class Antialiasing : PostEffectsBase { }
    public class BloomAndFlares : PostEffectsBase { }
    public class BloomOptimized : PostEffectsBase { }
    public class CameraMotionBlur : PostEffectsBase { }
    public class ColorCorrectionCurves : PostEffectsBase { }
    public class ColorCorrectionLookup : PostEffectsBase { }
    public class ColorCorrectionRamp : ImageEffectBase { }
    public class ContrastEnhance : PostEffectsBase { }
    public class CreaseShading : PostEffectsBase { }
    public class DepthOfField : PostEffectsBase { }
    public class DepthOfFieldDeprecated : PostEffectsBase { }
    public class EdgeDetection : PostEffectsBase { }
    public class GlobalFog : PostEffectsBase { }
    public class Grayscale : ImageEffectBase { }
    public class NoiseAndScratches : MonoBehaviour { }
    public class ScreenOverlay : PostEffectsBase { }
    public class ScreenSpaceAmbientOcclusion : MonoBehaviour { }
    public class SepiaTone : ImageEffectBase { }
    public class SunShafts : PostEffectsBase { }
    public class Tonemapping : PostEffectsBase { }
    public class Twirl : ImageEffectBase { }
    public class Vortex : ImageEffectBase { }
}

namespace UnityStandardAssets.Characters.FirstPerson
{
    /// <summary>
    /// No RequireComponent here; the Standard Assets FirstPersonController requires a
    /// CharacterController and an AudioSource, and RigidbodyFirstPersonController a Rigidbody and a
    /// CapsuleCollider.
    /// </summary>
    public class FirstPersonController : MonoBehaviour { }
    public class RigidbodyFirstPersonController : MonoBehaviour { }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour { }
    public class AICharacterControl : MonoBehaviour { }
    public class ThirdPersonUserControl : MonoBehaviour { }
}

namespace UnityStandardAssets.Vehicles.Aeroplane
{
    public class AeroplaneController : MonoBehaviour { }
    public class AeroplaneAiControl : MonoBehaviour { }
    public class AeroplaneUserControl2Axis : MonoBehaviour { }
    public class AeroplaneUserControl4Axis : MonoBehaviour { }
    public class JetParticleEffect : MonoBehaviour { }
}

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour { }
    public class CarAIControl : MonoBehaviour { }
    public class CarAudio : MonoBehaviour { }
    public class CarUserControl : MonoBehaviour { }
    public class WheelEffects : MonoBehaviour { }
}

namespace UnityStandardAssets.Effects
{
    public class AfterburnerPhysicsForce : MonoBehaviour { }
}

namespace UnityStandardAssets._2D
{
    public class PlatformerCharacter2D : MonoBehaviour { }
    public class Platformer2DUserControl : MonoBehaviour { }
}

namespace UnityStandardAssets.CrossPlatformInput
{
    public class TouchPad : MonoBehaviour { }
}

namespace UnityStandardAssets.Water
{
    public class WaterBase : MonoBehaviour { }
    public class Displace : MonoBehaviour { }
    public class GerstnerDisplace : MonoBehaviour { }
    public class PlanarReflection : MonoBehaviour { }
    public class SpecularLighting : MonoBehaviour { }
}

namespace UnityStandardAssets.Utility
{
    public class FPSCounter : MonoBehaviour { }
}

public class ForcedReset : MonoBehaviour { }
