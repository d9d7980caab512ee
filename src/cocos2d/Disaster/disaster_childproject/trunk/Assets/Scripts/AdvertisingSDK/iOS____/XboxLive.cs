/*
 * Xbox Live adapter whose Login, Logout and ProductList do nothing. It defines privilege codes and
 * a check that the required privileges are granted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class XboxLive : HTSDK
{

    // Defined Privileges.
    public const int PRIVILEGE_MULTIPLAYER_SESSIONS = 254;
    public const int PRIVILEGE_MULTIPLAYER_PARTIES = 203;
    public const int PRIVILEGE_SHARE_CONTENT = 211;
    public const int PRIVILEGE_USER_CREATED_CONTENT = 247;
    public const int PRIVILEGE_PROFILE_VIEWING = 249;
    public const int PRIVILEGE_COMMUNICATIONS = 252;
    public const int PRIVILEGE_PURCHASE_CONTENT = 235;

    public const int LOGIN_ERROR_CANCELLED = 1001;
    public const int LOGIN_ERROR_PRIVILEGE = 1002;

    public XboxLive()
    {
    }

    public override void Init()
    {
    }

    /// <summary>
    /// Requires six privileges; PRIVILEGE_PURCHASE_CONTENT is not among them. The first failing
    /// check skips the rest, sends a GAMEFLOW_LOGIN_FAILED game-flow event and returns false.
    /// </summary>
    private static bool CheckXboxLiveUserPrivileges()
    {
        if (!CheckPrivilege(PRIVILEGE_MULTIPLAYER_SESSIONS)
            || !CheckPrivilege(PRIVILEGE_MULTIPLAYER_PARTIES)
            || !CheckPrivilege(PRIVILEGE_SHARE_CONTENT)
            || !CheckPrivilege(PRIVILEGE_USER_CREATED_CONTENT)
            || !CheckPrivilege(PRIVILEGE_PROFILE_VIEWING)
            || !CheckPrivilege(PRIVILEGE_COMMUNICATIONS))
        {
            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LOGIN_FAILED", "Privileges", string.Empty, string.Empty);
            return false;
        }
        return true;
    }

    public override void Login(Action<SDKResult> callback)
    {
        
    }

    public override void Logout(Action<SDKResult> callback)
    {

    }

    public override void ProductList(List<string> ids, Action<SDKResult> callback)
    {
    }

    /// <summary>
    /// Returns true for every code, so CheckXboxLiveUserPrivileges always passes.
    /// </summary>
    public static bool CheckPrivilege(int code)
    {
        return true;
    }
}
