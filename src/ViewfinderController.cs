/*
 * Switches the player camera into a fixed viewing pose and back. SetView saves the camera pose,
 * blocks pause, rays and the cursor, and fades to black; 0.5 s later MoveToPosition places the
 * camera at cameraTargetTrans, opens the close panel, changes the ambient and allows exit. Escape
 * or the put-down action runs UnsetView, which fades out; 0.5 s later BackToPoistion undoes each
 * step and sets the field of view back to 60. A lamp jumpscare is scheduled 5 s after entry and
 * plays at most once.
 */
using SmartFPController;
using UnityEngine;

public class ViewfinderController : MonoBehaviour
{
    public LayerMask itemMask;

    public Transform playerCamera;
    public GameObject toggleObject;
    public Transform prefabParent;
    public Transform cameraTargetTrans;

    private bool canExit;

    private Vector3 savedPosition;
    private Quaternion savedRotation;

    public Animator lampAnimator;

    /// <summary>
    /// Once the jumpscare has played, later views schedule nothing.
    /// </summary>
    private bool played;

    private UnsetViewPanel unsetViewPanel = new UnsetViewPanel();

    private bool playAudio = true;

    private void Update()
    {
        if (Camera.main != null)
        {
            if (canExit)
            {
                if (Input.GetKeyDown(KeyCode.Escape) || SmartInputManager.putDownAction)
                {
                    UnsetView();
                }
            }
        }
    }

    private void PlayJumpscare()
    {
        lampAnimator.enabled = true;
        played = true;
    }

    public void SetView()
    {
        if (!played)
        {
            // Entering again before it fires restarts the 5 s wait instead of adding a second one.
            if (IsInvoking("PlayJumpscare"))
            {
                CancelInvoke("PlayJumpscare");
            }

            Invoke("PlayJumpscare", 5f); 
        }

        // This is read before TurnDown, so it records the music state from before this view
        // changed it; UnsetView turns the music up only if it was audible.
        playAudio = !MusicBox._instance.IsMute();
        // turn down music 
        MusicBox._instance.TurnDown();

        // save transform positions
        savedPosition = playerCamera.position;
        savedRotation = playerCamera.rotation;

        // disable camera controlls
        canExit = false;
        PausePanelController._instance.canOpenPausePanel = false;
        RayController._instance.enabled = false;
        CursorController._instance.EnabledCursor(false);

        // plot changes and camera ajustments
        PlotController._instance.Vignetting(0.1f);
        BlackScreen._instance.Fade(3f, 1f);
        CameraControll._instance.EnabledFPC(false, 77f);
        Invoke("MoveToPosition", 0.5f);

    }

    private void MoveToPosition()
    {
        // show close panel
        unsetViewPanel.InstantiatePanel(prefabParent);
        // change ambient
        ChangeAmbient(false);
        // toggle all needed stuff 
        toggleObject.SetActive(true);

        // start look through
        playerCamera.position = cameraTargetTrans.position;
        playerCamera.rotation = cameraTargetTrans.rotation;

        BlackScreen._instance.Fade(3f, 0f);

        // getting rdy for exit
        canExit = true;
    }

    // function that change ambient
    private void ChangeAmbient(bool returnToStartAmbient)
    {
        // An AmbientChanger is required on this same object.
        AmbientChanger _changer = GetComponent<AmbientChanger>();

        if (returnToStartAmbient)
        {
            _changer.ReturnAmbient();
        }
        else
        {
            _changer.ChangeAmbient();
        }
    }

    // exit from item
    private void UnsetView()
    {
        if (playAudio)
            MusicBox._instance.TurnUp(null);

        canExit = false;
        BlackScreen._instance.Fade(3f, 1f);
        // BackToPoistion runs after the same 0.5 s delay used on the way in.
        Invoke("BackToPoistion", 0.5f);
    }

    // return all other values
    private void BackToPoistion()
    {
        BlackScreen._instance.Fade(3f, 0f);

        unsetViewPanel.DestroyPanel();

        ChangeAmbient(true);

        toggleObject.SetActive(false);

        playerCamera.position = savedPosition;
        playerCamera.rotation = savedRotation;

        PlotController._instance.Vignetting(0f);

        CursorController._instance.EnabledCursor(true);
        // The field of view goes back to 60 here, undoing the 77 set on entry.
        CameraControll._instance.EnabledFPC(true, 60f);
        CameraControll._instance.ChangeCurrentCamerasFov(60f);
        CameraControll._instance.ChangeCameraFov(0f, 2.5f);

        RayController._instance.enabled = true;
        PausePanelController._instance.canOpenPausePanel = true;
    }


}
