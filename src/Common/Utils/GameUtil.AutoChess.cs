using UnityEngine;

/// <summary>
/// GameUtil members of the auto-chess mode: whether the fight screen asks again before the player gets ready
/// or drops a card (the "do not ask again" toggle of MisoperationSmallWindowView), kept per actor.
/// </summary>
public static partial class GameUtil
{
    private const string PREFS_KEY_AUTOCHESS_READY_WARNING = "PREFS_KEY_AUTOCHESS_READY_WARNING";
    private const string PREFS_KEY_AUTOCHESS_DISCARD_WARNING = "PREFS_KEY_AUTOCHESS_DISCARD_WARNING";

    public static void OpenAutoChessReadyWarning(bool open)
    {
        SetAutoChessWarning(PREFS_KEY_AUTOCHESS_READY_WARNING, open);
    }

    public static bool IsOpenAutoChessReadyWarning()
    {
        return IsAutoChessWarningOpen(PREFS_KEY_AUTOCHESS_READY_WARNING);
    }

    public static void OpenAutoChessDiscardWarning(bool open)
    {
        SetAutoChessWarning(PREFS_KEY_AUTOCHESS_DISCARD_WARNING, open);
    }

    public static bool IsOpenAutoChessDiscardWarning()
    {
        return IsAutoChessWarningOpen(PREFS_KEY_AUTOCHESS_DISCARD_WARNING);
    }

    // The warnings are on until the player turns them off.
    private static bool IsAutoChessWarningOpen(string key)
    {
        // The actor id is appended to the key so each account on one device keeps its own choice,
        // and a key never written reads as 1.
        return PlayerPrefs.GetInt(key + GameData.actorId, 1) == 1;
    }

    private static void SetAutoChessWarning(string key, bool open)
    {
        PlayerPrefs.SetInt(key + GameData.actorId, open ? 1 : 0);
        // Written to disk at once so the choice outlasts the session.
        PlayerPrefs.Save();
    }
}
