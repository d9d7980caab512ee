/// <summary>
/// A configuration row used to locate an asset, stored through the CModel base.
/// </summary>
public class AssetPath : CModel
{
    /**
	 * 资源名称
	 */
    public string asset { get; set; }

    /**
	 * 相对路径
	 */
    public string path { get; set; }

}
