/*
 * Fades a set of lights out or in once, when the player enters this trigger, and then removes this
 * component. In enable mode, Start records each light's intensity and sets it to zero, and the
 * fade later restores those values by list index, so the lights list must keep its order and count
 * between Start and the trigger. In disable mode, any LightController on a light is disabled
 * before the fade to zero begins.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmoothLightController : MonoBehaviour {

    public enum LightState { disable, enable};
    public LightState lightState;
    public List<Light> lights = new List<Light>();
    List<float> lightsIntensities = new List<float>();

    bool isLerping;
    float timeTakenDuringLerp = 1f;
    float timeStartedLerping;
    float intensityTarget;
    
    float speed = 2f;
    // Start is called before the first frame update
    void Start()
    {
        if (lightState == LightState.enable)
        {
            foreach (Light light in lights)
            {
                lightsIntensities.Add(light.intensity);
                light.intensity = 0;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (lightState == LightState.disable)
                DisableLight();
            else if (lightState == LightState.enable)
                EnableLight();
        }
    }

    void DisableLight()
    {
        foreach(Light light in lights)
        {
            if (light.GetComponent<LightController>())
                light.GetComponent<LightController>().enabled = false;
        }
        timeStartedLerping = Time.time;
        intensityTarget = 0;
        isLerping = true;
    }

    void EnableLight()
    {
        timeStartedLerping = Time.time;
        isLerping = true;

    }

    void FixedUpdate ()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            for (int i = 0; i < lights.Count; i++)
            {
                if (lightState == LightState.disable)
                    lights[i].intensity = Mathf.Lerp(lights[i].intensity, intensityTarget, percentageComplete / speed);
                else
                    lights[i].intensity = Mathf.Lerp(lights[i].intensity, lightsIntensities[i], percentageComplete / speed);
            }

            // Past one second the fade ends. Destroy(this) removes only this component, so the
            // trigger fires at most once, and each light keeps whatever intensity the eased steps
            // reached.
            if (percentageComplete > 1f)
            {
                isLerping = false;
                Destroy(this);
            }
        }
    }
}
