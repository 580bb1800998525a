/*
 * At start, sets _ZWrite to 1 on each material of this object's SkinnedMeshRenderer, then removes
 * the component.
 */
using UnityEngine;

public class ZWriter : MonoBehaviour
{
    private void Start()
    {
        SkinnedMeshRenderer _smr = GetComponent<SkinnedMeshRenderer>();
        foreach (Material m in _smr.materials)
        {
            m.SetInt("_ZWrite", 1);
        }

        // Only this component is destroyed; the renderer and its materials stay.
        Destroy(this);
    }
}
