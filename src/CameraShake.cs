/*
 * Jitters this object's local position at random for a short time, then snaps it back.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    public bool shake;
    Transform camTransform;
    public float shakeDuration;
    Vector3 originalPos;
    public float added = 0.1f, shakeAmount = 0.7f, decreaseFactor = 1.0f;

    public void Shake() {
        if (camTransform == null) {
            camTransform = GetComponent(typeof(Transform)) as Transform;
            // The rest position is captured only on the first shake, so every later shake returns
            // to that position.
            originalPos = camTransform.localPosition;
        }
        // Each call restarts the timer: with added 0.1 and decreaseFactor 1, a shake lasts about
        // 0.1 s.
        shakeDuration = added;
        shake = true;
    }

    void Update() {
        // Pressing V triggers a shake directly.
        if (Input.GetKeyDown(KeyCode.V)) {
            Shake();
        }
        if (shake) {
            if (shakeDuration > 0) {
                camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
                shakeDuration -= Time.deltaTime * decreaseFactor;
            }
            else {
                shakeDuration = 0f;
                camTransform.localPosition = originalPos;
                shake = false;
            }
        }
    }
}
