/*
 * Scrolls the credits panel upward at a steady rate once StartMoving is called, and returns to the
 * main menu view when the panel passes a fixed height. The first call records the panel's resting
 * position, so each later run restarts from that position.
 */
using UnityEngine;

public class CreditsController : MonoBehaviour
{
    public static CreditsController _instance;

    public PanelController creditsPanelController;
    public Transform creditsPanel;

    float speed = 0.8f;
    float yPosition;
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
        yPosition = creditsPanel.transform.position.y;
        isLerping = true;
    }

    void FixedUpdate()
    {
        if (isLerping)
        {
            // At 0.8 units per second, a panel starting at y = 0 passes the 40 limit after about
            // 50 seconds.
            yPosition += Time.deltaTime * speed;
            creditsPanel.transform.position = new Vector3(creditsPanel.transform.position.x, yPosition, creditsPanel.transform.position.z);

            if(yPosition > 40f)
            {
                isLerping = false;
                BackToMainMenu();
            }
        }
    } 

    /// <summary>
    /// Calling this directly ends the scroll early.
    /// </summary>
    public void BackToMainMenu()
    {
        isLerping = false;
        MenuCameraController._instance.MoveCameraToMainMenuView();
        creditsPanelController.HidePanel();
    }
}
