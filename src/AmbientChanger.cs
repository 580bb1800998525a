/*
 * Swaps the scene's ambient light for ambientColor and puts it back later; ChangeAmbient records
 * the current value that ReturnAmbient restores.
 */
using UnityEngine;

/*sole responsibility: change <ambient light> only.*/ 
public class AmbientChanger : MonoBehaviour
{
    Color startAmbientColor;

    public Color ambientColor; 
   

    public void ChangeAmbient()
    {
        startAmbientColor = RenderSettings.ambientLight;
        RenderSettings.ambientLight = ambientColor;
    }

    public void ReturnAmbient()
    {
        RenderSettings.ambientLight = startAmbientColor;
    }
}
