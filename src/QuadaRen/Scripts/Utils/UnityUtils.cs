/*
 * Platform name constants, runtime checks for editor and desktop players, and path builders for
 * the persistent and streaming-assets folders. The platform constants are used elsewhere in URL
 * building, such as the in-app resource path in CheckUrl.
 */
using UnityEngine;
using UnityEngine.Events;
using System.IO;
using Debug = UnityEngine.Debug;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UnityUtils
{
    public const string PLATFORM_EDITOR = "editor";
    public const string PLATFORM_IOS = "ios";
    public const string PLATFORM_ANDROID = "android";
    public const string PLATFORM_WINDOWS = "windows";
    public const string PLATFORM_OSX = "osx";
    public const string PLATFORM_WSA = "wsa";
    public const string PLATFORM_UNKNOWN = "unknown";
    public static bool IsEditor { get { return Application.isEditor; } }

    /// <summary>
    /// True only for Windows, macOS and Linux desktop players; the editor and mobile platforms
    /// return false.
    /// </summary>
    public static bool IsStandalonePlayer
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.LinuxPlayer:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Returns the Android constant whichever platform is actually running.
    /// </summary>
    public static string GetPlatformName()
    {
        return PLATFORM_ANDROID;
    }

    /// <summary>
    /// Path.Combine returns filename unchanged when it is already an absolute path, so only
    /// relative names end up under the persistent data folder.
    /// </summary>
    public static string PersistentFileFullName(string filename)
    {
        return Path.Combine(Application.persistentDataPath, filename);
    }

    public static string StreamingFileFullName(string filename)
    {
        return Path.Combine(Application.streamingAssetsPath, filename);
    }
}
