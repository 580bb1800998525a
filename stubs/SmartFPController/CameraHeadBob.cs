// Stand-in for the SmartFPController package: CameraHeadBob advances the head bob cycle with the
// player's ground speed; FirstPersonController reads the static offsets and times footsteps by it.
using UnityEngine;

namespace SmartFPController
{
    public class CameraHeadBob : MonoBehaviour
    {
        public static float xTilt, yTilt, xPos, yPos, headBobCycle;

        public float cycleLength = 4f;      // metres walked per bob cycle (two steps)
        public float posAmplitude = 0.05f;
        public float tiltAmplitude = 0.5f;
        public float speedForFullBob = 4f;

        CharacterController controller;

        void Awake() { headBobCycle = xTilt = yTilt = xPos = yPos = 0f; }

        void Update()
        {
            if (controller == null) controller = GetComponent<CharacterController>();
            Vector3 v = controller != null && controller.isGrounded ? controller.velocity : Vector3.zero;
            v.y = 0f;
            float speed = v.magnitude;
            if (speed > 0.01f) headBobCycle += speed / cycleLength * Time.deltaTime;
            float amount = Mathf.Clamp01(speed / speedForFullBob);
            float phase = headBobCycle * 2f * Mathf.PI;
            xPos = Mathf.Sin(phase) * posAmplitude * amount;
            yPos = Mathf.Abs(Mathf.Cos(phase)) * posAmplitude * amount;
            xTilt = Mathf.Cos(phase * 2f) * tiltAmplitude * amount;
            yTilt = Mathf.Sin(phase) * tiltAmplitude * amount;
        }
    }
}
