using UnityEngine;

public class CreditsController : MonoBehaviour
{
    public static CreditsController _instance;

    public PanelController creditsPanelController;
    public Transform creditsPanel;

    float speed = 0.8f;
    float endYPosition;
    Vector3 startPosition;

    bool isLerping;

    void Start()
    {
        _instance = this;
    }

    public void StartMoving()
    {
        if(startPosition == Vector3.zero)
        {
            startPosition = creditsPanel.transform.position;
        }
        
        creditsPanel.transform.position = startPosition;
        endYPosition = creditsPanel.transform.position.y;
        isLerping = true;
    }

    void FixedUpdate()
    {
        if (isLerping)
        {
            endYPosition += Time.deltaTime * speed;
            creditsPanel.transform.position = new Vector3(creditsPanel.transform.position.x, endYPosition, creditsPanel.transform.position.z);

            if(endYPosition > 40f)
            {
                isLerping = false;
                BackToMainMenu();
            }
        }
    } 

    public void BackToMainMenu()
    {
        isLerping = false;
        MenuCameraController._instance.MoveCameraToMainMenuView();
        creditsPanelController.HidePanel();
    }
}
