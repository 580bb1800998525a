// Stand-in for Unity Standard Assets (ImageEffects): the camera effects the game sets, fields
// only (the effects themselves are rendering). Their bases are in TypeofOnly/StandardAssets.cs.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Bloom : PostEffectsBase
    {
        public float bloomIntensity = 0.5f;
    }

    public class BlurOptimized : PostEffectsBase
    {
        public int downsample = 1;
        public float blurSize = 3f;
        public int blurIterations = 2;
    }

    public class Fisheye : PostEffectsBase
    {
        public float strengthX = 0.05f;
        public float strengthY = 0.05f;
    }

    public class MotionBlur : ImageEffectBase
    {
        public float blurAmount = 0.8f;
        public bool extraBlur;
    }

    public class NoiseAndGrain : PostEffectsBase
    {
        public float intensityMultiplier = 0.25f;
        public Vector3 intensities = new Vector3(1f, 1f, 1f);
        public Texture2D noiseTexture;
    }

    public class VignetteAndChromaticAberration : PostEffectsBase
    {
        public float intensity = 0.036f;
    }
}
