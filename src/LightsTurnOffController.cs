/*
 * Runs a lights-out event. TurnOff darkens the ambient light, blacks out emission on the listed
 * materials, dims reflection probes to 0.5 and deactivates the listed lights, and TurnOn(time)
 * schedules the reverse after a delay. Emission colours are captured in Start into emissions, a
 * list parallel by index to emissionMaterials; both OnDisable and the restore write them back, so
 * the two lists must stay aligned after Start. When the lights come back, the optional Plot passed
 * to SetPlot is advanced. Other scripts reach this object through the static _intance set in
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightsTurnOffController : MonoBehaviour
{
    public static LightsTurnOffController _intance;

    private AudioSource audioSource;

    [Header("Audio")]
    public AudioClip turnOnClip;
    public AudioClip turnOffClip;

    private int counterOn;
    private int counterOff;

    private float timeOff = 0.01f;
    private float timeOn = 0.05f;

    private Plot plot;

    private Color startColor;
    public Color ambientColor;

    public List<Light> allLights = new List<Light>();
    public List<Material> emissionMaterials = new List<Material>();
    public List<ReflectionProbe> reflectionProbes = new List<ReflectionProbe>();

    /// <summary>
    /// Index i holds the starting emission colour of emissionMaterials[i].
    /// </summary>
    private List<Color> emissions = new List<Color>();

    private float refProbIntensity = 0.5f;

    private void OnDisable()
    {
        // Writing the captured colours back keeps the materials from staying black if this object
        // is disabled in the middle of an event.
        for (int i = 0; i < emissionMaterials.Count; i++)
        {
            emissionMaterials[i].SetColor("_EmissionColor", emissions[i]);
        }
    }

    private void Start()
    {
        _intance = this;

        for (int i = 0; i < emissionMaterials.Count; i++)
        {
            emissions.Add(emissionMaterials[i].GetColor("_EmissionColor"));
        }

        audioSource = GetComponent<AudioSource>();
    }

    public void TurnOff()
    {
        MusicBox._instance.TurnDown();

        // Not captured while a restore is pending, so a second TurnOff before TurnOn keeps the
        // lit colour as the one to restore.
        if (!IsInvoking("TurnOn"))
            startColor = RenderSettings.ambientLight;
        RenderSettings.ambientLight = ambientColor;

        foreach (Material mat in emissionMaterials)
        {
            mat.SetColor("_EmissionColor", new Color(0, 0, 0));
        }

        foreach (ReflectionProbe probe in reflectionProbes)
        {
            if (probe != null)
                probe.intensity = refProbIntensity;
        }

        foreach (Light l in allLights) 
        {
            if (l != null)
                l.gameObject.SetActive(false);
        }

        audioSource.PlayOneShot(turnOffClip);
    }

    public void TurnOn(float time)
    {
        // Invoke by name calls the parameterless private TurnOn after time seconds.
        Invoke("TurnOn", time);
    }

    public void SetPlot(Plot plot)
    {
        this.plot = plot;
    }

    private void TurnOn()
    {
        MusicBox._instance.ChangeToNormalWorldMusic();

        // startColor is the colour captured by the first TurnOff of the cycle, because of the
        // guard in TurnOff.
        RenderSettings.ambientLight = startColor;

        for (int i = 0; i < emissionMaterials.Count; i++)
        {
            emissionMaterials[i].SetColor("_EmissionColor", emissions[i]);
        }

        audioSource.PlayOneShot(turnOnClip);

        foreach (ReflectionProbe probe in reflectionProbes)
        {
            if (probe != null)
                probe.intensity = 1f;
        }


        foreach (Light l in allLights)
        {
            if (l != null)
                l.gameObject.SetActive(true);
        }

        // The plot receives true only after the scene has been relit; if no plot was set, this
        // step is skipped.
        if (plot != null)
            plot.SetPlot(true);
    }

}
