/*
 * Forwards cutscene-end calls to a CadrsController, preferring one on the parent over the
 * inspector value; the object must have a parent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutsceneEndEvent : MonoBehaviour {

    public CadrsController cadrsController;

    void Start()
    {
        if (transform.parent.GetComponent<CadrsController>() != null)
        {
            cadrsController = transform.parent.GetComponent<CadrsController>();
        }
    }

    public void EndCutsceneInLastFrame()
    {
        cadrsController.EndCutsceneInLastFrame();
    }

    public void EndCutsceneInLastFrameWhenSkip()
    {
        cadrsController.EndCutsceneWithoutBlackScreen();
    }
}
