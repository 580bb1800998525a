using UnityEngine;

/// <summary>The host's way of building a scene's objects, as a scene file holds them.</summary>
public static class Host
{
    /// <summary>A new object under parent with the component T (its Transform if T is one).</summary>
    public static T Add<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
