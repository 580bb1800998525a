/*
 * Loads the UniversalUIPanel prefab from Resources, instantiates it under the given parent, and
 * resets its rotation, scale, offsets and local position before returning its UniversalUIPanel
 * component.
 */
using UnityEngine;

public class PanelInitializer : MonoBehaviour
{
    private string panelPath = "Instantinated/UniversalUIPanel";

    // instantinate panel function by path
    public UniversalUIPanel InstantinatePanel(Transform parent)
    {
        GameObject _panel = Instantiate(Resources.Load(panelPath) as GameObject, parent);
        RectTransform _rect = _panel.GetComponent<RectTransform>();
        _rect.localEulerAngles = new Vector3(0, 0, 0);
        _rect.localScale = new Vector3(1, 1, 1);
        // Zero offsets place the rect's edges exactly on its anchors.
        _rect.offsetMin = new Vector2(0, 0);
        _rect.offsetMax = new Vector2(0, 0);
        _rect.localPosition = new Vector3(0, 0, 0);
        return _panel.GetComponent<UniversalUIPanel>();
    }
}
