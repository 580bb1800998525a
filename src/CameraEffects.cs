/*
 * Fades a Bloom effect toward a target intensity: StartBloom or EndBloom set the target and start
 * time, FixedUpdate eases toward it, and Start publishes the component as _instance.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraEffects : MonoBehaviour {
    public static CameraEffects _instance;
    public Bloom bloom;
    float maxBloom = 8f;
    bool isLerping;
    float bloomTarget;
    float timeStartedLerping;
    float timeTakenDuringLerp = 1f;
    float speed = 80f;
	// Use this for initialization
	void Start () {
        _instance = this;
	}
    void FixedUpdate()
    {
        if(isLerping == true)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;
            // Each step closes percentageComplete/speed of the remaining gap, e.g. 1/80 = 0.0125
            // one second in, so intensity eases toward the target rather than landing on it.
            bloom.bloomIntensity = Mathf.Lerp(bloom.bloomIntensity, bloomTarget, percentageComplete/speed);
          
            if (percentageComplete >= 3.5f)
            {
                isLerping = false;
            }
        }
    }
    public void StartBloom()
    {
        bloomTarget = maxBloom;
        bloom.bloomIntensity = 0;
        bloom.enabled = true;
        timeStartedLerping = Time.time;
        isLerping = true;
    }
    public void EndBloom()
    {
        // Bloom stays enabled here; only its intensity eases to zero.
        bloomTarget = 0;
       
        timeStartedLerping = Time.time;
        isLerping = true;
    }
}
