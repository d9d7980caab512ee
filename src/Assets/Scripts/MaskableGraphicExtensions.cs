using UnityEngine.UI;

/// <summary>
/// The grey and dark looks of a graphic, as extension methods over UIUtils.
/// </summary>
public static class MaskableGraphicExtensions
{
    public static void UnGreyImage(this MaskableGraphic graphic)
    {
        UIUtils.UnGreyImage(graphic);
    }

    public static void DarkImage(this MaskableGraphic graphic)
    {
        UIUtils.DarkImage(graphic);
    }
}
