using UnityEngine.UI;

/// <summary>
/// Sprites by name (or URL) on an Image.
/// </summary>
public static class ImageExtensions
{
    /// <summary>
    /// Shows the sprite of that name, or the picture at that URL, as UIUtils.SetSprite does.
    /// </summary>
    public static void SetSprite(this Image image, string name)
    {
        UIUtils.SetSprite(image, name);
    }
}
