/*
 * Sets the main camera's Beautify contrast to a chosen value and back. ChangeEffects must run
 * first, because ReturnEffects reuses its cached component and saved contrast.
 */
using UnityEngine;
using BeautifyEffect;

public class CameraEffectsChanger : MonoBehaviour {

    private Beautify beautify;
    private float startContrast;
    public float contrast = 1.249f;

    public void ChangeEffects() {
        beautify = Camera.main.GetComponent<Beautify>();
        startContrast = beautify.contrast;
        beautify.contrast = contrast;
    }

    public void ReturnEffects() {
        beautify.contrast = startContrast;
    }
}
