using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// 解压: unpacks a downloaded resource package into a folder (a bad archive throws ZipException).
/// </summary>
public static class ZipHelper
{
    public static void UnZip(string zipFilePath, string targetDirectory)
    {
        Directory.CreateDirectory(targetDirectory);
        FastZip fastZip = new FastZip();
        fastZip.ExtractZip(zipFilePath, targetDirectory, null);
    }
}
