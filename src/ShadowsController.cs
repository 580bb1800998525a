using UnityEngine;

/// <summary>
/// Gives the scene's lights the shadow type of the current QualitySettings.shadows; SettingsManager
/// calls UpdateShadows after changing it.
/// </summary>
public class ShadowsController : MonoBehaviour
{
    public static ShadowsController _instance;

    public Light[] lights;

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Settings are applied in Awake, possibly before this wakes, so the scene's lights take the
        // current setting here too.
        UpdateShadows();
    }

    public void UpdateShadows()
    {
        LightShadows shadows = LightShadows.Soft;
        if (QualitySettings.shadows == ShadowQuality.Disable)
        {
            shadows = LightShadows.None;
        }
        else if (QualitySettings.shadows == ShadowQuality.HardOnly)
        {
            shadows = LightShadows.Hard;
        }

        foreach (Light l in lights)
        {
            l.shadows = shadows;
        }
    }
}
