using UnityEngine;

/// <summary>
/// Data holder for one level's loading screen, matched to the level by loadingLevelName.
/// </summary>
public class LoadingScreenPanel : MonoBehaviour
{
    //load description?
    public bool loadDescription;
    //in which line is the description?
    public int descriptionId;
    //loading picture
    public Sprite picture;
    //name of the level which will be loaded
    public string loadingLevelName = string.Empty;
}
