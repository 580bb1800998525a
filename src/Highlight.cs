using UnityEngine;

/// <summary>
/// Recolours a clickable puzzle part while the puzzle's ray hovers it and restores its own colour
/// afterwards. Both calls may repeat every frame.
/// </summary>
public class Highlight : MonoBehaviour
{
    public Color highlightColor = Color.yellow;

    private Renderer rend;
    private Color startColor;

    void Awake()
    {
        // Saved before any hover, so repeated enter calls never overwrite the part's own colour.
        rend = GetComponentInChildren<Renderer>();
        startColor = rend.material.color;
    }

    public void ChangeColorOnMouseEnter()
    {
        rend.material.color = highlightColor;
    }

    public void ChangeColorOnMouseExit()
    {
        rend.material.color = startColor;
    }
}
