/*
 * A slider starts at the main camera's field of view; Changing copies its value to the label, the
 * main camera and, if present, the item camera.
 */
using UnityEngine;

public class FOV : MonoBehaviour {

    public UnityEngine.UI.Slider slider;
    public UnityEngine.UI.Text text;

    // Use this for initialization
    void Start () {
	    slider.value = Camera.main.fieldOfView;
	}

    public void Changing()
    {
        text.text = slider.value.ToString();
        Camera.main.fieldOfView = slider.value;
        if(CameraControll._instance != null)
        {
            CameraControll._instance.itemCamera.fieldOfView = slider.value;
        }
    }
}
