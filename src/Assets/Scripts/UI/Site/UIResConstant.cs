/// <summary>
/// Prefab names of UI pieces loaded through GameObjectFactory.
/// </summary>
public static class UIResConstant
{
    public const string SITE_TIP_BIG_PANEL = "SiteTipBigPanel";
    public const string SITE_TIP_LITTLE_PANEL = "SiteTipLittlePanel";
}
