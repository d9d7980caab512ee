// Stand-in for UnityEngine: the plain enums the game names (keys, platforms, text anchors).
namespace UnityEngine
{
    /// <summary>
    /// Holds only a few of Unity's keys, and their values match Unity's.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Z = 122,
        F1 = 282,
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8,
    }
}
