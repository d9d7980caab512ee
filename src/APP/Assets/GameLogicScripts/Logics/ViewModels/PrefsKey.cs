/// <summary>
/// PlayerPrefs key names (the actor id is appended where the value is per actor).
/// </summary>
public static class PrefsKey
{
    /// <summary>
    /// Time of the last failed mine defence the player was shown.
    /// </summary>
    public const string PREFS_KEY_LAST_MINE_DEFEDSE_FAILED = "PREFS_KEY_LAST_MINE_DEFEDSE_FAILED";
}
