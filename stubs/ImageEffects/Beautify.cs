// Stand-in for the Beautify asset package: the camera effect's settings, kept as plain fields
// (the effect itself is rendering).
using UnityEngine;

namespace BeautifyEffect
{
    public class Beautify : MonoBehaviour
    {
        public float brightness = 1.05f;
        public float contrast = 1.02f;

        public bool sepia;
        public float sepiaIntensity = 0.66f;

        public bool vignetting;
        public Color vignettingColor = new Color(0f, 0f, 0f, 0.05f);

        public bool depthOfField;
        public Transform depthOfFieldTargetFocus;
        public float depthOfFieldFocusSpeed = 1f;
        public float depthOfFieldFocalLength = 0.05f;

        public bool lensDirt;
        public Texture2D lensDirtTexture;
        public float lensDirtThreshold = 0.5f;
        public float lensDirtIntensity = 0.9f;
    }
}
