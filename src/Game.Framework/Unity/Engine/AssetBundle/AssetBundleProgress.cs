/// <summary>
/// Progress of AssetBundleManager.LoadAssetBundleAsync, handed to its progressDelegate.
/// </summary>
public class AssetBundleProgress
{
    /// <summary>
    /// The bundle being loaded.
    /// </summary>
    public string fileName { get; set; }

    /// <summary>
    /// The progress of that bundle, 0 to 1.
    /// </summary>
    public float crtFileProgress { get; set; }

    /// <summary>
    /// Bundles loaded so far, the current one's part included.
    /// </summary>
    public float fileTotalProgress { get; set; }

    /// <summary>
    /// The number of bundles to load.
    /// </summary>
    public float totalProgress { get; set; }
}
