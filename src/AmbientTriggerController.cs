/*
 * Eases RenderSettings.ambientSkyColor toward targetAmbient after the player first enters the
 * trigger, then removes itself. OnTriggerEnter starts the easing and FixedUpdate carries it out.
 */
using UnityEngine;

/*Sole responsibility: change the 'ambientSkyColor' from'lamp scene', 
* when player triggers with collider*/ 
public class AmbientTriggerController : MonoBehaviour
{
    //public
    public Color targetAmbient;

    //private
    private Color targetColor;
    private float timeStartedLerping;
    private bool triggerLock;
    private bool isLerping = false;

    float timeTakenDuringLerp = 1f;
    float speed = 50f;



    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && !triggerLock)
        {
            ChangeAmbient(targetAmbient);
            triggerLock = true;
        }
    }


    void ChangeAmbient(Color col)
    {
        targetColor = col;
        timeStartedLerping = Time.time;
        isLerping = true;
    }


    void FixedUpdate()
    {
        if (isLerping)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp;

            // Lerps from the current colour, not a fixed start, with t = elapsed seconds / 50, so
            // at 1 s each step closes 2% of the remaining gap.
            RenderSettings.ambientSkyColor = Color.Lerp(RenderSettings.ambientSkyColor, targetColor, percentageComplete / speed);

            //exit possibility.
            if (percentageComplete > 2.6f)
            {
                // The easing stops after 2.6 s because timeTakenDuringLerp is 1, and Destroy(this)
                // removes only this component.
                isLerping = false;
                Destroy(this);
            }
        }
    }
}
