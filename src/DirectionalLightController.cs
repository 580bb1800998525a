/*
 * Fades the ambient light and the first material's colour from scene start, and after 19 seconds
 * ramps the main light's intensity up to 1.52.
 */
using UnityEngine;

public class DirectionalLightController : MonoBehaviour
{
    public Light mainLight;
    bool changeLight;

    bool changeAmbient;
    bool changeMaterialColor;

    public Renderer myRenderer;

    public Color matColorStart;

    public Color matColorTarget;

    public Color startColor;
    public Color targetColor;

    private void Start() {
        changeAmbient = true;
        changeMaterialColor = true;
        Invoke("ActiveLight", 19f);
    }

    void ActiveLight() {

        changeLight = true;
    }

    void Update()
    {
        if (changeMaterialColor)
        {
            // Lerping by deltaTime/20 closes about 5% of the remaining gap per second, approaching
            // the end colour without reaching it, so these flags stay set.
            matColorTarget = Color.Lerp(matColorTarget, matColorStart, Time.deltaTime /20);
            myRenderer.materials[0].color = matColorTarget;
        }



        if (changeAmbient)
        {
            startColor = Color.Lerp(startColor, targetColor, Time.deltaTime / 20);
            RenderSettings.ambientLight = startColor;
        }
        if (changeLight) {
            mainLight.intensity = Mathf.MoveTowards(mainLight.intensity, 1.52f, Time.deltaTime*.2f );
            // MoveTowards lands exactly on 1.52, so this equality test does end the ramp, after
            // 1.52/0.2 = 7.6 s when starting from zero.
            if (mainLight.intensity == 1.52f) {

                changeLight = false;
            }
        }
    }
}
