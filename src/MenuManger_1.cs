/*
 * Runs the menu-to-game transition: StartGame fades a black image in; once its alpha passes 3,
 * Update hides the menu object, moves player and camera to their game points, enables the camera
 * controller, hides and locks the cursor, then fades the image out and disables it. Escape reloads
 * the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using com.ootii.Cameras;
using com.ootii.Input;
public class MenuManger_1 : MonoBehaviour {

	// Use this for initialization
    public Image blackSprite;
    Color color_darknessA = new Color();
    public GameObject o;
    public CameraController cameraController;
    public GameObject gamePoint;
    public GameObject player;
    public GameObject cameraPosition;
    bool blackScreen = false;
    bool blackScreenGoingDown = false;
    public float blackScreenSpeed = 7f;
    void Start()
    {
        // A default Color is transparent black, so the image starts invisible.
        blackSprite.color = color_darknessA;
    }
    public void StartGame()
    {
        blackScreen = true;
        blackSprite.enabled = true;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        if(blackScreen == true)
        {
            color_darknessA.a += Time.deltaTime * blackScreenSpeed;
            blackSprite.color = color_darknessA;
            // Alpha keeps rising past 1, where the image is already fully opaque, so at speed 7 it
            // reaches 1 after about 0.14 s and 3 after about 0.43 s, and the fade-out likewise
            // stays black until alpha drops back below 1.
            if(color_darknessA.a > 3f)
            {
                blackScreen = false;
                o.SetActive(false);
                blackScreenGoingDown = true;
                player.transform.position = gamePoint.transform.position;
                player.transform.eulerAngles = gamePoint.transform.eulerAngles;
                cameraController.gameObject.transform.position = cameraPosition.transform.position;
                cameraController.gameObject.transform.eulerAngles = cameraPosition.transform.eulerAngles;
                cameraController.enabled = true;
                Vector2 cursorHotspot = new Vector2(0, 0);
                Cursor.visible = false;
                Cursor.SetCursor(null, cursorHotspot, CursorMode.Auto);
                Screen.lockCursor = true;
            }
        }
        else if(blackScreenGoingDown == true)
        {

            color_darknessA.a -= Time.deltaTime * blackScreenSpeed;
            blackSprite.color = color_darknessA;
            if (color_darknessA.a <= 0)
            {
                blackScreenGoingDown = false;
                blackSprite.enabled = false;
            }
        }
      
    }
    public void ExitGame()
    {
        Application.Quit();
    }
}
