/*
 * Filesystem helpers. Two Android-only properties query the API level and free storage through
 * Java interop, and the other methods do recursive listing, deletion and directory copying with
 * System.IO.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class FileUtils
{
	private static int AndroidAPILevel {
		get {
			using (AndroidJavaClass jc = new AndroidJavaClass ("android.os.Build$VERSION")) {
				return jc.GetStatic <int> ("SDK_INT");
			}
		}
	}

	public static long FreeSpace {
		get {
			using (AndroidJavaObject jo = new AndroidJavaObject ("android.os.StatFs", Application.persistentDataPath)) {
				if (AndroidAPILevel >= 18) {
					return jo.Call <long> ("getBlockSizeLong") * jo.Call <long> ("getAvailableBlocksLong");
				} else {
					// Each int is widened before multiplying, so the product cannot overflow int:
					// 4096-byte blocks times 1,000,000 available blocks is 4,096,000,000, above
					// int's maximum.
					return (long)jo.Call <int> ("getBlockSize") * (long)jo.Call <int> ("getAvailableBlocks");
				}
			}
		}
	}

	/// <summary>
	/// Returns an empty list for a missing directory. The suffix is matched with EndsWith, and "*"
	/// accepts every file.
	/// </summary>
	public static List<string> FileList (string dirPath, bool recursion = true, string searchSuffix = "*")
	{
		var fileList = new List<string> ();
		if (!Directory.Exists (dirPath)) {
			return fileList;
		}

		var dirfiles = Directory.GetFileSystemEntries (dirPath);
		foreach (var file in dirfiles) {
			if (Directory.Exists (file)) {
				if (recursion) {
					var l = FileList (file, recursion, searchSuffix);
					fileList.AddRange (l);
				}
			} else if (searchSuffix == "*" || file.EndsWith (searchSuffix)) {
				fileList.Add (file);
			}
		}
		return fileList;
	}

	public static void DeleteFileIfExists (string filePath)
	{
		if (File.Exists (filePath)) {
			File.Delete (filePath);
		}
	}

	public static void DeleteDirectoryIfExists (string dirPath)
	{
		if (Directory.Exists (dirPath)) {
			Directory.Delete (dirPath, true);
		}
	}

	public static void CopyAndReplaceDirectory (string srcPath, string dstPath)
	{
		// The destination is wiped first, so it ends up holding only what srcPath holds; each
		// subdirectory is copied by the same method.
		DeleteDirectoryIfExists (dstPath);

		Directory.CreateDirectory (dstPath);
		foreach (string file in Directory.GetFiles(srcPath)) {
			File.Copy (file, Path.Combine (dstPath, Path.GetFileName (file)));
		}

		foreach (string subDir in Directory.GetDirectories(srcPath)) {
			CopyAndReplaceDirectory (subDir, Path.Combine (dstPath, Path.GetFileName (subDir)));
		}
	}
}
