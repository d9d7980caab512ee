/*
 * Downloads a list of resource packages one after another and unpacks each into the download
 * directory. DownloadNext fetches the package at _currentIndex with WWW and polls it each frame in
 * a coroutine. It then writes the bytes to a temporary zip, extracts it, deletes the zip and
 * advances to the next package. SetDownloadDirectory must be called before StartDownload, since
 * the zip path is built from that directory.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

public class DownloadManager
{
	/// <summary>
	/// Arguments are package count, current index, progress of that package from 0 to 1, and
	/// whether it has finished: the second of three packages, half done, reports (3, 1, 0.5,
	/// false).
	/// </summary>
	public Action<int, int, float, bool> downloadProgress{ get; set; }
	public Action<string> errorHandler { get; set; }

	private string _downloadDir;
	private int _currentIndex = 0;
	private List<ResourcePackage> _downloadList;
	private bool _downloading = false;
	public bool downloading { get { return _downloading; } }
	public List<ResourcePackage> downloadList { get { return _downloadList; } }

	public void SetDownloadDirectory (string dirPath)
	{
		_downloadDir = dirPath;
	}

	public void StartDownload (List<ResourcePackage> rps)
	{
		_currentIndex = 0;
		_downloadList = rps;
		DownloadNext ();
	}

	private void DownloadNext ()
	{
		// Stays true through retries and becomes false only after the last package.
		_downloading = true;
		if (_currentIndex < _downloadList.Count) {
			ResourcePackage pkg = _downloadList [_currentIndex];
			var www = new WWW (pkg.uri);
			Log.Debug ("Start download:", pkg.uri);
			Game.Mono.StartCoroutine (WaitForRequest (www, (progress => {
				if (downloadProgress != null) {
					downloadProgress (_downloadList.Count, _currentIndex, progress, false);
				}
			}), (err) => {
				if (err == null) {
					Log.Debug ("Download completed:", pkg.uri);
					string tmpZipPath = Path.Combine (_downloadDir, "tmp.zip");
					try {
						File.WriteAllBytes (tmpZipPath, www.bytes);
						ZipHelper.UnZip (tmpZipPath, _downloadDir);
					} catch (ICSharpCode.SharpZipLib.Zip.ZipException ex) {
						Log.Error ("UnZip exception:", ex);
						APIGame.ddnaManager.SendGameFlow ("GAMEFLOW_UPDATE_RES", "UNZIP_ERROR", pkg.uri, www.bytes.Length.ToString ());
						File.Delete (tmpZipPath);
						// A failed unzip or save schedules DownloadNext again without advancing
						// _currentIndex, so the same package is fetched again, as in the
						// download-error branch below.
						Utils.SetTimeout (DownloadNext, 1);
						if (errorHandler != null) {
							errorHandler (ex.Message);
						}
						return;
					} catch (IOException ex) {
						Log.Error ("Save package exception:", ex);
						if (File.Exists (tmpZipPath)) {
							File.Delete (tmpZipPath);
						}
						Utils.SetTimeout (DownloadNext, 1);
						if (errorHandler != null) {
							errorHandler (ex.Message);
						}
						return;
					}

					File.Delete (tmpZipPath);
					if (downloadProgress != null) {
						downloadProgress (_downloadList.Count, _currentIndex, 1, true);
					}

					_currentIndex++;
					DownloadNext ();
				} else {
					Log.Error ("Download file got error:", pkg.uri, err);
					Utils.SetTimeout (DownloadNext, 1);
					if (errorHandler != null) {
						errorHandler (err);
					}
					// Reports "0" when no STATUS header is present.
					string code = "0";
					if ((www.responseHeaders != null) && www.responseHeaders.TryGetValue ("STATUS", out code)) {
						Log.Error ("www status", code);
					}
					HttpManager.SendErrorMessageToDDNA (code, err, pkg.uri);
				}
			}));
		} else {
			_downloading = false;
			Log.Debug ("download finished!");
			APIGame.sdk.SetExtData ("hotupdate_end_ok");
		}
	}

	private IEnumerator WaitForRequest (WWW www, Action<float> progressHandler, Action<string> completeHandler)
	{
		while (!www.isDone) {
			progressHandler (www.progress);
			yield return null;
		}

		completeHandler (www.error);
		if (www.error != null) {
			Log.Warn ("Download got error:", www.url, www.error, www.text);
		}
		www.Dispose ();
	}
}
