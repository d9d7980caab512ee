/*
 * Account-based login that keeps the username and password in PlayerPrefs. When nothing is saved,
 * Login shows the game's sign-in screen and saves the credentials it returns; otherwise it posts
 * the saved ones to the user server. Logout clears both, so the next Login shows the screen again.
 * ProductList always returns an empty list, and Purchase confirms orders with the server through a
 * test recall. The static Login and Register wrap the matching GameService calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Unic : HTSDK
{
    private LoginResult _loginResult;
    private const string username_key = "unic_username";
    private const string password_key = "unic_password";


    public Unic()
    {
    }


    public override void Init()
    {
    }
    
    /// <summary>
    /// Reading returns an empty string when the key is missing. Setting null or empty deletes the
    /// key; any other value is written and saved to disk at once.
    /// </summary>
    string username
    {
        get
        {
            if (PlayerPrefs.HasKey(username_key))
            {
                return PlayerPrefs.GetString(username_key);
            }
            return string.Empty;
        }
        
        set
        {
            if (String.IsNullOrEmpty(value))
            {
                // Deletes and saves only when the key exists, so clearing an absent value writes
                // nothing.
                if (PlayerPrefs.HasKey(username_key))
                {
                    PlayerPrefs.DeleteKey(username_key);
                    PlayerPrefs.Save();   
                }
            }
            else
            {
                PlayerPrefs.SetString(username_key, value);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Same rules as username, under password_key.
    /// </summary>
    string password
    {
        get
        {
            if (PlayerPrefs.HasKey(password_key))
            {
                return PlayerPrefs.GetString(password_key);
            }
            return string.Empty;
        }
        
        set
        {
            if (String.IsNullOrEmpty(value))
            {
                if (PlayerPrefs.HasKey(password_key))
                {
                    PlayerPrefs.DeleteKey(password_key);
                    PlayerPrefs.Save();
                }
            }
            else
            {
                PlayerPrefs.SetString(password_key, value);
                PlayerPrefs.Save();
            }
        }
    }
    
    public override void Login(Action<SDKResult> callback)
    {
        // An empty saved username means no account is remembered on this device.
        if (String.IsNullOrEmpty(username))
        {
            // Called by the sign-in module with user id, token, username and password. The
            // credentials are saved before the result is returned, so the next Login goes straight
            // to the server.
            Action<string, string, string, string> loginHandler = delegate(string _userId, string _token
                , string _username, string _password)
            {
                username = _username;
                password = _password;
                var info = new LoginResult();
                info.token = _token;
                info.userId = _userId;
                info.userName = _username;
                callback(new SDKResult(null, info));
            };
           
            // Hands the handler to LoginModule's RegisterSignIn_show event; the callback runs only
            // when that module invokes it.
            APIGame.moduleManager.DispaterEventToModule("LoginModule", "RegisterSignIn_show", loginHandler);
        }
        else
        {
            var parameters = new Dictionary<string, string>();
            parameters["cmd"] = "login";
            parameters["username"] = username;
            parameters["password"] = password;
            // The device id from GameUtil.GetUDID is sent under "mac".
            parameters["mac"] = GameUtil.GetUDID();
            APIGame.httpManager.POST(GameService.USER_SERVER_URL, parameters, delegate(ResponseResult result)
                { 
                    Log.Debug( "Login result:" , result.dataAsText);
                    var response = GameService.CreateResponse<SiteUser>(result); 
                    if (!GameUtil.CheckResponse(response, false))
                    {
                        // Any failed check gives error code 0 with no message, and the saved
                        // credentials are kept.
                        callback(new SDKResult(new SDKError(0, null), null));
                    }
                    else
                    {
                        var userInfo = response.message as SiteUser;
                        var info = new LoginResult();
                        info.userName = userInfo.username;
                        info.userId = userInfo.userid;
                        // The server's session id becomes the login token.
                        info.token = userInfo.sessionId;
                        callback(new SDKResult(null, info));
                    }
                }
                , 15);
        }

    }


    public override void ProductList(List<string> ids, Action<SDKResult> callback)
    {
        var productList = new ThirdPartyProductList("testMobile");
        productList.noData = true;
        callback(new SDKResult(null, productList));
    }

    public override void Purchase(long orderId, string productId, string productName, string currency, float cost, string _data, Action<SDKResult> callback)
    {
        // Current server time in milliseconds serves as the ticket for the test recall.
        var serverTicket = TimeUtil.ServerMilliseconds.ToString();

        GameService.RecallByTest(orderId, serverTicket,  delegate(ServiceResponse response)
            { 
                // The callback runs only on a successful response; on failure the caller is never
                // called back.
                if (GameUtil.CheckResponse(response))
                {
                    callback(new SDKResult(null, null));
                }
            }
        );
    }

    public override void DefaultHandler(TPSDKResult result)
    {
        Log.Debug("DefaultHandler:", result.type);

    }

    public override void Logout(Action<SDKResult> callback)
    {
        // Empty strings delete both PlayerPrefs keys.
        username = string.Empty;
        password = string.Empty;
        callback(new SDKResult(null, null));
    }

    /// <summary>
    /// On success the response message is cast to SiteUser; on failure the handler gets the
    /// server's error message and a null user.
    /// </summary>
    public static void Login(string userName, string password, Action<CheckResult, SiteUser> handler)
    {
        GameService.Login(userName, password, delegate(ServiceResponse response)
            {
                if (GameUtil.CheckResponse(response))
                {
                    SiteUser user = response.message as SiteUser;
                    handler(CheckResult.SUCCESS, user);
                }
                else
                {
                    handler(CheckResult.FAIL(response.error.errorMessage), null);
                }
            }
        );
    }

    /// <summary>
    /// Same pattern as the static Login, calling GameService.Register.
    /// </summary>
    public static void Register(string userName, string password, Action<CheckResult, SiteUser> handler)
    {
        GameService.Register(userName, password, delegate(ServiceResponse response)
            {
                if (GameUtil.CheckResponse(response))
                {
                    SiteUser user = response.message as SiteUser;
                    handler(CheckResult.SUCCESS, user);
                }
                else
                {
                    handler(CheckResult.FAIL(response.error.errorMessage), null);
                }
            }
        );
    }
}
