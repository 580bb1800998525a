/*
 * Stages the final fight when the player state is normal. Willard is moved to
 * willardDisplacmentPoint, given the SetDeath animation, disarmed, and has his AI and head watcher
 * disabled. Delayed calls then reapply that state, start his final talk, show momo and play the
 * arms' afraid animation. Each delayed step checks the player state again. If the state is no
 * longer normal, StopScene cancels the remaining calls, hides momo and stops cadrsController.
 */
using UnityEngine;

public class FinalFightAnimationController : MonoBehaviour
{
    public Transform willardDisplacmentPoint;
    public GameObject willard;
    public GameObject momo;
    RandomTextsWillard randomTexts;
    WillardAI willardAI;
    public CadrsController cadrsController;

    void Start()
    {
        if (GameManager._instance.playerState == GameManager.PlayerState.normal)
        {
            // Must be read before SeWillard, which uses it.
            willardAI = willard.GetComponent<WillardAI>();
            willard.transform.position = willardDisplacmentPoint.position;

            SeWillard();

            // SeWillard runs now and again at 0.5 s. SetFinalTalk at 1 s needs randomTexts, which
            // SeWillard assigns.
            Invoke("SeWillard", 0.5f);
            Invoke("ActiveMomo", 4.5f);
            Invoke("SetFinalTalk", 1f);

            Invoke("ActiveArms", 8f);
        }
        else
        {
            StopScene();
        }
    }

    void SeWillard()
    {
        if (GameManager._instance.playerState == GameManager.PlayerState.normal)
        {
            willardAI.CalmDown();
            willard.transform.SetParent(null);
            willard.transform.rotation = willardDisplacmentPoint.rotation;
            randomTexts = willard.GetComponent<RandomTextsWillard>();
            randomTexts.StopTexts();
            willard.SetActive(true);
            willardAI.SetAnimation("SetDeath");
            willardAI.DeactiveWeapon();
            willardAI.headWatcher.enabled = false;
            willardAI.enabled = false;
        }
        else
        {
            StopScene();
        }
    }

    void SetFinalTalk()
    {
        if (GameManager._instance.playerState == GameManager.PlayerState.normal)
        {
            willard.transform.rotation = willardDisplacmentPoint.rotation;
            randomTexts.SetFinalWillardTalk();
        }
        else
        {
            StopScene();
        }
    }

    void StopScene()
    {
        // When StopScene is reached from Start, nothing has been scheduled yet, so only momo and
        // cadrsController are affected.
        if (IsInvoking("SeWillard"))
        {
            CancelInvoke("SeWillard");
        }
        if (IsInvoking("ActiveMomo"))
        {
            CancelInvoke("ActiveMomo");
        }
        if (IsInvoking("SetFinalTalk"))
        {
            CancelInvoke("SetFinalTalk");
        }
        if (IsInvoking("ActiveArms"))
        {
            CancelInvoke("ActiveArms");
        }

        momo.SetActive(false);
        cadrsController.StopInvoking();
    }

    void ActiveMomo()
    {
        momo.SetActive(true);
    }

    void ActiveArms()
    {
        if (GameManager._instance.playerState == GameManager.PlayerState.normal)
        {
            ArmsController._instance.PlayAfraid();
        }
        else
        {
            StopScene();
        }
    }
}
