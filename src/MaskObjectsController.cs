/*
 * Changes what the scene shows depending on whether the eye mask is worn. Objects in onMaskObjects
 * appear, those in offMaskObjects hide, and each listed renderer fills all its material slots with
 * one replacement material or with the original. ToggleMomos only sends the AI away when the mask
 * goes on, and null list entries are skipped.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

public class MaskObjectsController : MonoBehaviour {

    public static MaskObjectsController _instance;

    public MomoAI momoAI;

    [Header("Mask is ON")]
    public List<GameObject> onMaskObjects = new List<GameObject>();
    public List<RendererMaterialsChanger> renderers = new List<RendererMaterialsChanger>();

    [Header("Mask is OFF")]
    public List<GameObject> offMaskObjects = new List<GameObject>();

    private void Start()
    {
        _instance = this;
    }

    public void ToggleObjects(bool maskIsActive)
    {
        foreach (GameObject maskObject in onMaskObjects)
        {
            if (maskObject != null)
            {
                // Particle objects get prewarm, five-times simulation speed and a fully opaque
                // start colour before playing; this runs on both activation and deactivation,
                // before the active state is set.
                if (maskObject.GetComponent<ParticleSystem>())
                {
                    ParticleSystem ps = maskObject.GetComponent<ParticleSystem>();
                    ParticleSystem.MainModule main = ps.main;
                    main.prewarm = true;
                    ps.playOnAwake = true;
                    main.simulationSpeed = 5;
                    Color col = main.startColor.color;
                    main.startColor = new Color(col.r, main.startColor.color.g, main.startColor.color.b, 1);
                    ps.Play();
                }

                maskObject.SetActive(maskIsActive);
            }
        }

        foreach (GameObject maskObject in offMaskObjects)
        {
            if (maskObject != null)
            {
                maskObject.SetActive(!maskIsActive);
            }
        }

        foreach(RendererMaterialsChanger r in renderers)
        {
            if(r != null)
            {
                r.ChangeMaterial(maskIsActive);
            }
        }
    }

    public void ToggleMomos(bool maskIsActive)
    {
        if (momoAI != null){
            if (maskIsActive){
                momoAI.GoAway();
            }
        }
    }
}

[System.Serializable]
public class RendererMaterialsChanger
{
    public Renderer renderer;
    public Material newMaterial;
    Material oldMaterial;

    public void ChangeMaterial(bool maskIsActive)
    {
        // The first material is remembered on the first call, so switching back fills every slot
        // with it; for example, a renderer with three materials ends up with three copies of its
        // original first one.
        if(oldMaterial == null)
        {
            oldMaterial = renderer.materials[0];
        }

        Material _material = null;

        if (maskIsActive)
        {
            _material = newMaterial;
        }
        else
        {
            _material = oldMaterial;
        }


        Material[] newMaterials = new Material[renderer.materials.Length];

        for (int i = 0; i < newMaterials.Length; i++)
        {
            newMaterials[i] = _material;
        }

        renderer.materials = newMaterials;
    }


}
