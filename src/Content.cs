using UnityEngine;

public static class Content
{
    /// <summary>
    /// The text of the TextAsset at path, or null when there is none.
    /// </summary>
    public static string LoadText(string path)
    {
        TextAsset asset = Resources.Load(path) as TextAsset;
        return asset == null ? null : asset.text;
    }
}
