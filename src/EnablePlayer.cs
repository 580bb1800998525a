using UnityEngine;

public class EnablePlayer : MonoBehaviour
{

    /// <summary>
    /// Input stays off for the first second of the scene.
    /// </summary>
    public SmartFPController.SmartInputManager inputManager;
    // Start is called before the first frame update
    void Start()
    {
        Invoke("ActivePlayer", 1f);

        inputManager.enabled = false;
    }

    void ActivePlayer() {
        inputManager.enabled = true;
    }
}
