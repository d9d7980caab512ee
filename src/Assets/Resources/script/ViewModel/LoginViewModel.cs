/*
 * Validates login and registration input and builds guest credentials from the device identifier.
 * Each check returns CheckResult.SUCCESS or a failure carrying localized text, and tests emptiness
 * before length so the first failing rule wins.
 */
using System;
using UnityEngine;

public class LoginViewModel : ViewModel
{
    private MSServer _currentServer;
    private MSPlayer _currentPlayer;
    private MSServerList _serverList;

    public LoginViewModel()
    { }



    #region Event

    public event Action<string> userChanged;
    public event Action<MSServer> serverChanged;

    #endregion
    #region Property

    public string sourceToken { get; set; }

    #endregion

    #region privateFunction

    /// <summary>
    /// Mixes the millisecond clock into the device hash so names differ between calls, then keeps
    /// only the first 20 characters of the MD5 result.
    /// </summary>
    private string GenerateActorName()
    {
        var tmp = Utils.MD5(GameUtil.GetUDID() + TimeUtil.Milliseconds, false);
        return tmp.Substring(0, 20);
    }

    private Tuple<string, string> GenerateGuestAccount()
    {
        var udid = GameUtil.GetUDID();
        // The password depends only on the UDID, so one device always gets the same guest pair;
        // Substring(5) throws on a UDID shorter than five characters.
        var password = Utils.MD5(udid.Substring(5), false);
        return Tuple.Create(udid, password);
    }

    #endregion

    public CheckResult CheckUserName(string userName)
    {
        if (string.IsNullOrEmpty(userName))
            return CheckResult.FAIL(APIGame.LOC_TEXT("REG_LOGIN_001"));
        // Bounds are inclusive: 4 and 16 characters pass, 3 and 17 fail.
        if (userName.Length < 4 || userName.Length > 16)
            return CheckResult.FAIL(APIGame.LOC_TEXT("REG_LOGIN_002"));

        return CheckResult.SUCCESS;
    }

    public CheckResult CheckPassword(string password, string password2 = null)
    {
        if (string.IsNullOrEmpty(password))
            return CheckResult.FAIL(APIGame.LOC_TEXT("REG_LOGIN_003"));
        if (password.Length < 4 || password.Length > 16)
            return CheckResult.FAIL(APIGame.LOC_TEXT("REG_LOGIN_004"));

        if (password2 != null && password != password2)
            return CheckResult.FAIL(APIGame.LOC_TEXT("REG_LOGIN_005"));

        return CheckResult.SUCCESS;
    }
}
