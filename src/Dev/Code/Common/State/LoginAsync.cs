/*
 * Runs the client's login as a chain of HTTP calls, each continuing inside its response delegate.
 * A master-server initData call sets up the account. A game-server initialCall then opens the
 * actor's session. When that reply has authStatus 1, a guest or platform SDK account check and a
 * session/auth call refresh the game token before the chain ends in AllAuthOver. Login picks its
 * starting step from the state saved in PlayerPrefs (master data, actor id, game token,
 * isCheckForce) and from the in-memory source_token. UI decisions go out through the public static
 * Action fields, and any field left unassigned is skipped. Bind, Logout and ChangeAccount reuse
 * the same chain to link or switch accounts.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class LoginAsync
{
    /// <summary>
    /// Invoked at the start of MasterLogin and GameLogin only when their dispatch flag is true, so
    /// retry attempts do not fire it again.
    /// </summary>
    public static Action loginStartCallBack;
    /// <summary>
    /// Receives the InitialBean from a successful game-server initialCall, before any account check
    /// or auth step runs.
    /// </summary>
    public static Action<InitialBean> loginOverCallBack;
    /// <summary>
    /// Called when the account found by the guest or SDK check differs from the stored user; the
    /// handler answers through the bool delegate, true switching to that account and false logging
    /// out.
    /// </summary>
    public static Action<Action<bool>> loginChangeAccountCallBack;
    /// <summary>
    /// Fired by AllAuthOver, the final step of the login chains, after isCheckForce has been
    /// cleared.
    /// </summary>
    public static Action authOverCallBack;
    public static Action bindOverCallBack;
    /// <summary>
    /// Called when binding fails with error 1012; answering true switches to the newly logged-in
    /// SDK account, false leaves the current one in place.
    /// </summary>
    public static Action<Action<bool>> bindChangeAccountCallBack;
    /// <summary>
    /// Receives true to show and false to hide a loading indicator around logout and bind requests.
    /// </summary>
    public static Action<bool> showAndHideLoadingCallBack;
    /// <summary>
    /// After a successful logout, the handler answers whether to continue as a guest; LogoutOver
    /// routes each answer per channel.
    /// </summary>
    public static Action<Action<bool>> logoutChangeAccountCallBack;
    /// <summary>
    /// Given the SDK user name and a reply delegate before a bind request is sent.
    /// </summary>
    public static Action<string, Action<BindConfirmResult>> bindConfirmCallBack;

    /// <summary>
    /// Cancel has no branch in the reply delegate built in BindLogoutOver, so it ends the bind
    /// without a request.
    /// </summary>
    public enum BindConfirmResult
    {
        Confirm = 0,
        ChooseAnotherAccount,
        Cancel
    }

    /// <summary>
    /// Keys whose values MasterLogin replaces with MaskSecret output when it logs the request
    /// fields.
    /// </summary>
    private static readonly HashSet<string> secretKeys = new HashSet<string> { "pwd", "stoken", "code", "signature", "salt" };

    /// <summary>
    /// Kept only in memory, so it is empty after each start until MasterLoginOver0, CheckAuthUser
    /// or ChangeAccount sets it; Login uses its emptiness to choose between a fresh account check
    /// and a direct master login.
    /// </summary>
    private static string source_token = string.Empty;
    private static MSGameUserInitData m_msGameUserInitData;
    /// <summary>
    /// The device UDID serves as the guest user name sent by MasterLogin and CheckGuest.
    /// </summary>
    private static string username
    {
        get { return GameUtil.GetUDID(); }
    }

    public static MSGameUserInitData msGameUserInitData
    {
        get
        {
            // Lazy load: the first read decodes the JSON saved under msGameUserInitData; when the
            // key is absent the field stays null and every later read checks PlayerPrefs again.
            if (null == m_msGameUserInitData)
            {
                if (PlayerPrefs.HasKey("msGameUserInitData"))
                {
                    m_msGameUserInitData = JSON.Decode<MSGameUserInitData>(PlayerPrefs.GetString("msGameUserInitData"));
                }
            }
            return m_msGameUserInitData;
        }
        // Each assignment is written through to PlayerPrefs and saved; assigning null deletes the
        // key, which is how ClearData forgets the account.
        private set
        {
            m_msGameUserInitData = value;
            if (value == null)
            {
                PlayerPrefs.DeleteKey("msGameUserInitData");
            }
            else
            {
                PlayerPrefs.SetString("msGameUserInitData", JSON.Encode(m_msGameUserInitData));
            }
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Persisted flag that makes Login go through an account check instead of reusing stored
    /// sessions; set by ChangeAccount, Logout and some XBOXLIVE starts, cleared by AllAuthOver and
    /// ClearData.
    /// </summary>
    private static bool isCheckForce
    {
        // A missing key reads as false; the value is stored as 1 or 0.
        get { return PlayerPrefs.HasKey("isCheckForce") && 1 == PlayerPrefs.GetInt("isCheckForce"); }
        set
        {
            PlayerPrefs.SetInt("isCheckForce", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static string game_actorId
    {
        get
        {
            if (PlayerPrefs.HasKey("game_actorId"))
            {
                return PlayerPrefs.GetString("game_actorId");
            }
            return string.Empty;
        }
        set
        {
            // Null and empty both delete the key, so an empty getter result and a missing key mean
            // the same thing.
            if (string.IsNullOrEmpty(value))
            {
                if (PlayerPrefs.HasKey("game_actorId"))
                {
                    PlayerPrefs.DeleteKey("game_actorId");
                    PlayerPrefs.Save();
                }
            }
            else
            {
                PlayerPrefs.SetString("game_actorId", value);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Game-server session token; written by MasterLoginOver1 and AuthOver, sent by GameLogin and
    /// Auth, and emptied by ChangeAccount and ClearData.
    /// </summary>
    public static string game_token
    {
        get
        {
            if (PlayerPrefs.HasKey("game_token"))
            {
                return PlayerPrefs.GetString("game_token");
            }
            else
            {
                return string.Empty;
            }
        }
        set
        {
            // As with game_actorId, an empty value removes the key instead of storing an empty
            // string.
            if (string.IsNullOrEmpty(value))
            {
                if (PlayerPrefs.HasKey("game_token"))
                {
                    PlayerPrefs.DeleteKey("game_token");
                    PlayerPrefs.Save();
                }
            }
            else
            {
                PlayerPrefs.SetString("game_token", value);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Reads the server url from the stored master data's last player, so msGameUserInitData must
    /// be set first. For actorId 42 the result is that url followed by
    /// /session/jsoncontr?actorId=42&amp;t= and a random integer from Utils.RandomInt.
    /// </summary>
    public static string GetGameUrl(string actorId)
    {
        return string.Format("{0}/session/jsoncontr?actorId={1}&t={2}",
                             msGameUserInitData.GetLastPlayer().server.url, actorId, Utils.RandomInt());
    }

    public static string game_url1
    {
        // Auth endpoint on the same last-player server as GetGameUrl; Auth reads it only after
        // storing the refreshed master data.
        get { return string.Format("{0}/session/auth", msGameUserInitData.GetLastPlayer().server.url); }
    }

    private static string MaskSecret(string value)
    {
        // Null and empty values pass through unchanged, so a log still shows when a token is
        // missing; any other value, whatever its length, becomes three asterisks.
        return string.IsNullOrEmpty(value) ? value : "***";
    }

    private static void ShowLoginFailedMessage(SDKError err)
    {
        // A null error shows nothing; CheckRegistered and BindLogoutOver pass r.error in directly.
        if (err == null)
        {
            return;
        }

        // XBOXLIVE is handled separately and returns early, so codes 1001 and 1003 are never
        // checked for it.
        if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
        {
            if (err.code == 1002)
            {
                UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("PARENTAL_CONTROL_001"), null);
            }
            else
            {
                Toast.Show(APIGame.LOC_TEXT("SDK_LOGIN_FAIL",err.ToString()), 2f, UITextStyleType.ITTS_18_LIGHT_WHITE);
            }
            return;
        }

        if (err.code == 1001)
        {
            // The close handler is empty, so dismissing this alert neither retries nor continues
            // the login.
            TipContent content = TipContent.CreateAlertTip(APIGame.LOC_TEXT("SDK_LOGIN_OPEN_GAME_CENTRER"), APIGame.LOC_TEXT("BUTTON_010"));
            SmallWindowView.Show(content, delegate (AlertDialog type)
            {
            });
        }
        else if (err.code == 1003)
        {
            // Takes the first signed integer in the message, so "failed with -7 now" gives "-7"; a
            // message with no digits shows "0".
            Match m = Regex.Match(err.message, @"-?\d+");
            Toast.Show(APIGame.LOC_TEXT("SDK_LOGIN_GAMECENTER_FAIL", m.Success ? m.Value : "0"), 2f, UITextStyleType.ITTS_18_LIGHT_WHITE);
        }
        else
        {
            Toast.Show(APIGame.LOC_TEXT("SDK_LOGIN_FAIL", err.ToString()), 2f, UITextStyleType.ITTS_18_LIGHT_WHITE);
        }
    }

    /// <summary>
    /// The branches below are tried in order and only the first match runs.
    /// </summary>
    public static void Login()
    {
        // BRALEZA always shows its own start view and runs the SDK login through LoginSync,
        // whatever is stored.
        if (GameConfig.Channel.source == GameConfig.Source.BRALEZA)
        {
            APIGame.viewManager.ShowView<BralezaStartGameView>();
            LoginSync(false);
            return;
        }

        if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
        {
            // A stored non-guest XBOXLIVE account forces the account check on every start, because
            // isCheckForce is set before the next condition reads it.
            if (msGameUserInitData != null && !msGameUserInitData.gameUser.guest)
            {
                isCheckForce = true;
            }
        }
        //If not login before
        if (isCheckForce || (null != msGameUserInitData && string.IsNullOrEmpty(game_actorId) && string.IsNullOrEmpty(source_token)))
        {
            // Forced case, or master data stored with neither an actor id nor a source token: the
            // stored guest flag picks guest check or SDK login, and with no stored data the guest
            // check is used.
            if (null != msGameUserInitData)
            {
                LoginSync(msGameUserInitData.gameUser.guest);
            }
            else
            {
                LoginSync(true);
            }
        }
        else if (!string.IsNullOrEmpty(game_actorId) && !string.IsNullOrEmpty(game_token))
        {
            // With both an actor id and a game token stored, the game session is reopened directly
            // and the master server is skipped.
            GameLogin(true);
        }
        else if (null != msGameUserInitData)
        {
            // An empty source_token here means an actor id is stored but no game token. The
            // account check is re-run and the stored state is reported as a
            // GAMEFLOW_LOGINASYNC_FIX event.
            if (string.IsNullOrEmpty(source_token))
            {
                LoginSync(msGameUserInitData.gameUser.guest);

                Dictionary<string, string> d = new Dictionary<string, string>();
                d["game_actorId"] = game_actorId;
                d["source_token"] = source_token;
                d["gameUser.userId"] = msGameUserInitData.gameUser.userId;
                d["gameUser.guest"] = msGameUserInitData.gameUser.guest.ToString();

                APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LOGINASYNC_FIX", JSON.Encode(d), string.Empty, string.Empty);
            }
            else
            {
                // A source_token set earlier in this run lets the master login repeat with the
                // stored user.
                MasterLogin(true, msGameUserInitData.gameUser.userId, msGameUserInitData.gameUser.guest);
            }
        }
        else
        {
            // Nothing stored: a new guest master login with an empty user id.
            MasterLogin(true, string.Empty, true);
        }
    }

    /// <summary>
    /// First network step: posts cmd initData to the main server, then on success stores the reply
    /// and continues with MasterLoginOver0.
    /// </summary>
    private static void MasterLogin(bool _dispatchStartEvent, string _userId, bool _isGuest)
    {
        if (_dispatchStartEvent && (null != loginStartCallBack))
        {
            loginStartCallBack();
        }

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["cmd"] = "initData";
        int sourceFix;
        // Choosing src: a non-guest user id sends the channel's source number; a guest or an empty
        // user id sends 1. For example, user "abc", non-guest, channel source 5 gives src "5"; an
        // empty user id gives "1" on any channel.
        if (!string.IsNullOrEmpty(_userId))
        {
            dic["uid"] = _userId;
            sourceFix = _isGuest ? 1 : (int)GameConfig.Channel.source;
        }
        else
        {
            sourceFix = 1; //加了判空所以让uid为空走guest流程
        }
        if (!string.IsNullOrEmpty(source_token))
        {
            dic["stoken"] = source_token;
        }
        dic["uname"] = username;
        // Substring(5) drops the first five characters of the UDID, so the id must be at least
        // five characters long; CheckGuest derives its password the same way.
        dic["pwd"] = Utils.MD5(username.Substring(5), false);
        dic["src"] = sourceFix.ToString();
        dic["mac"] = GameUtil.GetUDID();
        dic["dt"] = GameUtil.GetDeviceModel();
        dic["g"] = 8.ToString();
        dic["channel"] = GameConfig.Channel.name;
        dic["version"] = GameConfig.Channel.version;
        // code carries the same source_token as stoken; the overrides below replace stoken but
        // leave code unchanged.
        dic["code"] = source_token;
        // These platform blocks run after the generic fields, so their values replace stoken, and
        // for BRALEZA also uid.
        if (sourceFix == 24 && null != AppleStore.UserData)
        {
            dic["stoken"] = AppleStore.UserData["playerId"];
            dic["playerId"] = AppleStore.UserData["playerId"];
            dic["bundleId"] = AppleStore.UserData["bundleId"];
            dic["timestamp"] = AppleStore.UserData["timestamp"];
            dic["signature"] = AppleStore.UserData["signature"];
            dic["salt"] = AppleStore.UserData["salt"];
            dic["publickeyurl"] = AppleStore.UserData["publickeyurl"];
        }


        if (GameConfig.Channel.source == GameConfig.Source.BRALEZA && null != Braleza.UserData)
        {
            Dictionary<string, string> hlUserData = Braleza.UserData;
            dic["uid"] = hlUserData["uid"];
            dic["channelId"] = hlUserData["channel"];
            dic["channelUid"] = hlUserData["channeluid"];
            dic["stoken"] = hlUserData["token"];
            dic["productId"] = hlUserData["productid"];
        }
        // Fields named in secretKeys are printed as three asterisks when non-empty; all other
        // fields are printed in full.
        foreach (KeyValuePair<string, string> pair in dic)
        {
            Debug.Log(pair.Key + ":" + (secretKeys.Contains(pair.Key) ? MaskSecret(pair.Value) : pair.Value));
        }
        APIGame.httpManager.POST(GameService.MAIN_SERVER_URL, dic,
            delegate(ResponseResult result)
            {
                Debug.Log("MasterLogin result:" + result);
                ServiceResponse response = GameService.CreateResponse<MSGameUserInitData>(result);

                // A transport failure (result.ok false) offers a retry dialog; a server error
                // (response.ok false) shows the error and logs out only for codes 1008 and 1000.
                if (!result.ok)
                {
                    bool showhelpshfit = !GameConfig.Channel.disabledHelpShift;
                    UIUtils.ShowRetryAlertOnHelp(result.statusCode, delegate(bool retry)
                    {
                        if (retry)
                        {
                            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_SERVER_FAIL", "2", string.Empty, string.Empty);
                            // The retry sends the same request without firing loginStartCallBack
                            // again and records GAMEFLOW_SERVER_FAIL with "2".
                            MasterLogin(false, _userId, _isGuest);
                        }
                        else
                        {
                            UIUtils.ShowHelpShift(0);
                        }
                    }, showhelpshfit);
                }
                else if (!response.ok)
                {
                    ResponseError("MasterLogin error!", response.error);

                    //Not login
                    if (response.error.errorCode == 1008 || response.error.errorCode == 1000)
                    {
                        Logout();
                    }
                }
                else
                {
                    MSGameUserInitData ms = response.message as MSGameUserInitData;

                    // GameData.actorId is set before MasterLoginOver0 runs and before the
                    // AppsFlyer customer id is taken from it.
                    GameData.actorId = ms.lastPlayerId;
                    MasterLoginOver0(ms);
                    AppsFlyer.setCustomerUserID(GameData.actorId.ToString());
                    APIGame.ddnaManager.SendGameFlow("GAMEFLOW_MASTERSERVER_END", GameService.MAIN_SERVER_URL, string.Empty, string.Empty);
                    AnalyticsUtils.LogEvent("GAMEFLOW_MASTERSERVER_END");
                    FBAnalytics.LogCompletedRegistrationEvent(GameService.MAIN_SERVER_URL);

                    Log.Debug("unity master login success  , newPlayer= ", GameData.msInitData.newPlayer);
                }
            }, 15);
        // These start events are sent after POST is called, not from its callback.
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_MASTERSERVER_START", GameService.MAIN_SERVER_URL, string.Empty, string.Empty);
        AnalyticsUtils.LogEvent("GAMEFLOW_MASTERSERVER_START");
    }

    /// <summary>
    /// Persists the reply from initData and takes its source token. It then posts initialCall for
    /// the last player, identified by the master session id (msid) rather than a game token.
    /// </summary>
    private static void MasterLoginOver0(MSGameUserInitData responseData)
    {
        // Must come before GetGameUrl below, which reads the server url from the stored master
        // data.
        msGameUserInitData = responseData;
        source_token = responseData.gameUser.sourceToken;
        string actorId = responseData.lastPlayerId.ToString();

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["cmd"] = "initialCall";
        dic["actorId"] = actorId;
        dic["msid"] = msGameUserInitData.gameUser.sessionId;
        dic["lang"] = APIGame.languageManager.language;
        dic["udid"] = GameUtil.GetUDID();
        dic["cv"] = GameConfig.Channel.version;
        dic["ch"] = GameConfig.Channel.name;
        if (GameConfig.Channel.isBraleza)
        {
            dic["deviceId"] = GameUtil.GetBralezaUDID();
            dic["uaChannel"] = Braleza.GetBIChannel();
        }
        else
        {
            dic["deviceId"] = string.Empty;
            dic["uaChannel"] = string.Empty;
        }
        string gameServerUrl = GetGameUrl(actorId);
        APIGame.httpManager.POST(gameServerUrl, dic,
            delegate(ResponseResult result)
            {
                Log.Debug("initialCall result:", result.dataAsText);
                ServiceResponse response = GameService.CreateResponseResult<InitialBean>(result);

                if (!result.ok)
                {
                    bool showhelpshfit = !GameConfig.Channel.disabledHelpShift;
                    UIUtils.ShowRetryAlertOnHelp(result.statusCode, delegate(bool retry)
                    {
                        if (retry)
                        {
                            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_SERVER_FAIL", "3", string.Empty, string.Empty);
                            // The retry re-runs the whole step, writing the same master data to
                            // PlayerPrefs again.
                            MasterLoginOver0(responseData);
                        }
                        else
                        {
                            UIUtils.ShowHelpShift(0);
                        }
                    }, showhelpshfit);
                }
                else if (!response.ok)
                {
                    ResponseError("MasterLoginOver0 error!", response.error);
                    if (response.error.errorCode == 9988) //need re-enter game;
                    {
                        ReEnterFromMaster();
                    }
                }
                else
                {
                    APIGame.ddnaManager.SendGameFlow("GAMEFLOW_GAMESERVER_END", gameServerUrl, string.Empty, string.Empty);
                    AnalyticsUtils.LogEvent("GAMEFLOW_GAMESERVER_END");
                    // Unwraps Result<InitialBean> to pass the bean on.
                    InitialBean info = (response.message as Result<InitialBean>).result;
                    MasterLoginOver1(info);
                }
            }, 15);
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_GAMESERVER_START", gameServerUrl, string.Empty, string.Empty);
        AnalyticsUtils.LogEvent("GAMEFLOW_GAMESERVER_START");
    }

    /// <summary>
    /// Stores the new game session and actor id before LoginOver, so its log line and any later
    /// Auth request use them.
    /// </summary>
    private static void MasterLoginOver1(InitialBean result)
    {
        game_token = result.sessionId;
        game_actorId = result.actor.id.ToString();
        LoginOver(result);
        // authStatus 1 adds an account check and a session/auth round trip before AllAuthOver; any
        // other value finishes at once.
        if (result.authStatus == 1)
        {
            CheckAsync();
        }
        else
        {
            AllAuthOver();
        }
    }

    /// <summary>
    /// Reopens a stored game session with the saved actor id and token, skipping the master server;
    /// the reply is handled like MasterLoginOver0's, with its own error codes.
    /// </summary>
    private static void GameLogin(bool _dispatchStartEvent)
    {
        if (_dispatchStartEvent && (null != loginStartCallBack))
        {
            loginStartCallBack();
        }

        string actorId = game_actorId;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["cmd"] = "initialCall";
        dic["actorId"] = actorId;
        dic["token"] = game_token;
        dic["lang"] = APIGame.languageManager.language;
        dic["udid"] = GameUtil.GetUDID();
        dic["cv"] = GameConfig.Channel.version;
        dic["ch"] = GameConfig.Channel.name;
        if (GameConfig.Channel.isBraleza)
        {
            dic["deviceId"] = GameUtil.GetBralezaUDID();
            dic["uaChannel"] = Braleza.GetBIChannel();
        }
        else
        {
            dic["deviceId"] = string.Empty;
            dic["uaChannel"] = string.Empty;
        }

        string gameServerUrl = GetGameUrl(actorId);
        APIGame.httpManager.POST(gameServerUrl, dic,
            delegate(ResponseResult result)
            {
                Log.Debug("GameLogin result:", result.dataAsText);
                ServiceResponse response = GameService.CreateResponseResult<InitialBean>(result);

                if (!result.ok)
                {
                    bool showhelpshfit = !GameConfig.Channel.disabledHelpShift;
                    UIUtils.ShowRetryAlertOnHelp(result.statusCode, delegate(bool retry)
                    {
                        if (retry)
                        {
                            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_SERVER_FAIL", "3", string.Empty, string.Empty);
                            GameLogin(false);
                        }
                        else
                        {
                            UIUtils.ShowHelpShift(0);
                        }
                    }, showhelpshfit);
                }
                else if (!response.ok)
                {
                    // 9014 logs out through the SDK without an error toast; 9988 restarts from the
                    // master server; any other code only shows the error.
                    if (response.error.errorCode == 9014)
                    {
                        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LOGINASYNC_ERROR", Utils.ToSafeString(response.error),
                                                         string.Empty, string.Empty);
                        Logout();
                    }
                    else if (response.error.errorCode == 9988) //need re-enter game;
                    {
                        ReEnterFromMaster();
                    }
                    else
                    {
                        ResponseError("GameLogin error!", response.error);
                    }
                }
                else
                {
                    APIGame.ddnaManager.SendGameFlow("GAMEFLOW_GAMESERVER_END", gameServerUrl, string.Empty, string.Empty);
                    AnalyticsUtils.LogEvent("GAMEFLOW_GAMESERVER_END");
                    Result<InitialBean> info = response.message as Result<InitialBean>;
                    GameLoginOver(info.result);
                }
            }, 15);
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_GAMESERVER_START", gameServerUrl, string.Empty, string.Empty);
        AnalyticsUtils.LogEvent("GAMEFLOW_GAMESERVER_START");
    }

    /// <summary>
    /// Ends like MasterLoginOver1, except that the token and actor id are already stored and are
    /// not rewritten.
    /// </summary>
    private static void GameLoginOver(InitialBean result)
    {
        LoginOver(result);
        if (result.authStatus == 1)
        {
            CheckAsync();
        }
        else
        {
            AllAuthOver();
        }
    }

    //检查账户是否登陆了SDK
    private static void CheckAsync()
    {
		Debug.Log("CheckAsync!!!");
        // No stored data or a guest account leads to the device guest login. Otherwise the SDK
        // login runs with _showLogout false, so a failed SDK login shows a message instead of
        // logging out. Both routes report to CheckAuthUser.
        if (null == msGameUserInitData || msGameUserInitData.gameUser.guest)
        {
            CheckGuest(CheckAuthUser);
        }
        else
        {
            CheckRegistered(CheckAuthUser, false);
        }
    }

    /// <summary>
    /// Logs in to the user server with the UDID-based name and password, then passes (true, user
    /// id, session id) to _dele; the caller's delegate decides what that account means.
    /// </summary>
    private static void CheckGuest(Action<bool, string, string> _dele)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["cmd"] = "login";
        dic["username"] = username;
        dic["password"] = Utils.MD5(username.Substring(5), false);
        dic["mac"] = GameUtil.GetUDID();
        APIGame.httpManager.POST(GameService.USER_SERVER_URL, dic,
        delegate(ResponseResult result)
        {
			Debug.Log("CheckGuest result:" + result);
            ServiceResponse response = GameService.CreateResponse<SiteUser>(result);

            if (!result.ok)
            {
                bool showhelpshfit = !GameConfig.Channel.disabledHelpShift;
                UIUtils.ShowRetryAlertOnHelp(result.statusCode, delegate(bool retry)
                {
                    if (retry)
                    {
                        // Unlike the master and game steps, this retry records no
                        // GAMEFLOW_SERVER_FAIL event.
                        CheckGuest(_dele);
                    }
                    else
                    {
                        UIUtils.ShowHelpShift(0);
                    }
                }, showhelpshfit);
            }
            else if (!response.ok)
            {
                ResponseError("CheckGuest error!", response.error);
            }
            else
            {
                SiteUser user = response.message as SiteUser;
                _dele(true, user.userid, user.sessionId);
            }
        }, 15);
    }

    /// <summary>
    /// Compares the checked account with the stored master user. On a match it stores the session
    /// as source_token, posts authUser to refresh the master data and continues with Auth. On a
    /// mismatch it hands the choice to loginChangeAccountCallBack.
    /// </summary>
    private static void CheckAuthUser(bool _isGuest, string _userId, string _session)
    {
        if (_userId == msGameUserInitData.gameUser.userId)
        {
            source_token = _session;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["cmd"] = "authUser";
            dic["userid"] = _userId;
            dic["msid"] = msGameUserInitData.gameUser.sessionId;
            dic["stoken"] = _session;
            dic["pid"] = game_actorId;
            dic["src"] = msGameUserInitData.gameUser.sourceId.ToString();
            dic["mac"] = GameUtil.GetUDID();
            dic["dt"] = GameUtil.GetDeviceModel();
            dic["g"] = 8.ToString();
            dic["channel"] = GameConfig.Channel.name;
            dic["version"] = GameConfig.Channel.version;
            dic["code"] = _session;
            // For stored source id 24, stoken and the extra fields come from AppleStore.UserData;
            // userid is assigned the same value again.
            if (msGameUserInitData.gameUser.sourceId == 24)
            {
                dic["userid"] = _userId;
                dic["stoken"] = AppleStore.UserData["playerId"];
                dic["playerId"] = AppleStore.UserData["playerId"];
                dic["bundleId"] = AppleStore.UserData["bundleId"];
                dic["timestamp"] = AppleStore.UserData["timestamp"];
                dic["signature"] = AppleStore.UserData["signature"];
                dic["salt"] = AppleStore.UserData["salt"];
                dic["publickeyurl"] = AppleStore.UserData["publickeyurl"];
                dic[@"alias"] = AppleStore.UserData["alias"];
            }
            APIGame.httpManager.POST(GameService.MAIN_SERVER_URL, dic,
            delegate(ResponseResult result)
            {
                Debug.Log("CheckAuthUser result:" + result);
                ServiceResponse response = GameService.CreateResponse<MSGameUserInitData>(result);

                if (!result.ok)
                {
                    // A transport failure retries after Utils.SetTimeout with 1f, without asking
                    // the user, for as long as the failures continue.
                    Utils.SetTimeout(delegate()
                    {
                        CheckAuthUser(_isGuest, _userId, _session);
                    }, 1f);
                }
                else if (!response.ok)
                {
                    ResponseError("CheckAuthUser error!", response.error);
                }
                else
                {
                    Auth(response.message as MSGameUserInitData);
                }
            }, 15);
        }
        else
        {
            Debug.Log("userId not match!");
            //callback switch account operation
            Action<bool> backToMainLoading = delegate(bool _b)
            {
                if (_b)
                {
                    ChangeAccount(_isGuest, _userId, _session);
                }
                else
                {
                    Logout();
                }
            };
            // With no handler assigned, a mismatch stops after the log line and no further request
            // is made.
            if (null != loginChangeAccountCallBack)
            {
                loginChangeAccountCallBack(backToMainLoading);
            }
        }
    }

    /// <summary>
    /// OK runs okCallback; the other button opens the help web page and shows this same prompt
    /// again, so the loop ends only through OK.
    /// </summary>
    private static void ShowLoginXboxLiveAlert(Action okCallback)
    {
        string left = APIGame.LOC_TEXT("BUTTON_010"), right = APIGame.LOC_TEXT("MAIN_CITY_004");
        TipContent content = TipContent.CreateTodoTip(APIGame.LOC_TEXT_N("SDK_LOGIN_FIRST"), left, right).SetTextStyle(UITextStyleType.ITTS_18_BROWN);
        SmallWindowView.Show(content, delegate(AlertDialog type)
        {
            if (type == AlertDialog.OK)
            {
                okCallback();
            }
            else
            {
                Application.OpenURL(GameConfig.Channel.helpShiftWebUrl);
                ShowLoginXboxLiveAlert(okCallback);
            }
        });
    }

    /// <summary>
    /// 0 means no foreground listener is registered; whichever of the SDK callback or the
    /// foreground event runs first removes the listener and resets this to 0, so the other skips
    /// removal.
    /// </summary>
    private static int _foregroundEventListenerId;

    /// <summary>
    /// Runs the platform SDK login and turns a success into a _dele call with (false, user id,
    /// token). With _showLogout true, as LoginSync passes, a non-XBOXLIVE failure leads to Logout;
    /// with false, the failure message is shown instead.
    /// </summary>
    private static void CheckRegistered(Action<bool, string, string> _dele, bool _showLogout)
    {
        Action<SDKResult> callback = delegate(SDKResult r)
        {
            if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
            {
                APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LOGIN_END", r.IsOK.ToString(), null == r.error? string.Empty: r.error.ToString(), string.Empty);
            }
            if (GameConfig.Channel.source == GameConfig.Source.BRALEZA)
            {
				HUDView.Remove();
            }
            if (0 != _foregroundEventListenerId)
            {
                Game.RemoveEventListener(_foregroundEventListenerId);
                _foregroundEventListenerId = 0;
            }

            if (!r.IsOK)
            {
                // XBOXLIVE failures never reach the _showLogout or message logic; each one loops
                // back into another SDK login through an alert.
                if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
                {
                    if (null != r.error && r.error.code == 1002)
                    {
                        UIUtils.ShowAlertTipWindow(APIGame.LOC_TEXT("PARENTAL_CONTROL_001"), delegate()
                        {
                            // After the parental control alert closes, the login is retried only
                            // when no data is stored or the stored user is not a guest; a stored
                            // guest stops here.
                            if (null == msGameUserInitData || (null != msGameUserInitData && !msGameUserInitData.gameUser.guest))
                            {
                                CheckRegistered(_dele, _showLogout);
                            }
                        });
                    }
                    else
                    {
                        ShowLoginXboxLiveAlert(delegate()
                        {
                            CheckRegistered(_dele, _showLogout);
                        });
                    }
                    return;
                }

                if (_showLogout)
                {
                    Logout();
                    return;
                }
                // BRALEZA failures show no message.
                if (GameConfig.Channel.source != GameConfig.Source.BRALEZA)
                {
                    ShowLoginFailedMessage(r.error);
                }
            }
            else
            {
                // APPLE passes playerId as both the user id and the session value; other channels
                // read both from the LoginResult.
                if (GameConfig.Channel.source == GameConfig.Source.APPLE)
                {
                    _dele(false, AppleStore.UserData["playerId"], AppleStore.UserData["playerId"]);
                }
                else
                {
                    LoginResult result = r.result as LoginResult;
                    _dele(false, result.userId, result.token);
                }
            }
        };
        // On BRALEZA a HUD is shown during the SDK login and removed in the callback or on
        // EVENT_ENTER_FOREGROUND, whichever comes first.
        if (GameConfig.Channel.source == GameConfig.Source.BRALEZA)
        {
			HUDView.Show(null);
            string eventKey = "EVENT_ENTER_FOREGROUND";
            _foregroundEventListenerId = Game.AddEventListener(eventKey, () =>
            {
                Log.Debug("EVENT_ENTER_FOREGROUND => Remove HUDView.");
				HUDView.Remove();
                if (0 != _foregroundEventListenerId)
                {
                    Game.RemoveEventListener(_foregroundEventListenerId);
                    _foregroundEventListenerId = 0;
                }
            });
        }
        APIGame.sdk.Login(callback);
        if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
        {
            // The start event is sent after Login has been called.
            APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LOGIN_START", "<NULL>" , string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Stores the master data returned by authUser, then posts the current actor id and game token
    /// to session/auth; the returned string becomes the new game token through AuthOver.
    /// </summary>
    private static void Auth(MSGameUserInitData _data)
    {
        // Assigned before game_url1 is read, so the request goes to the last-player server of the
        // refreshed data.
        msGameUserInitData = _data;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["msid"] = msGameUserInitData.gameUser.sessionId;
        dic["actorId"] = game_actorId;
        dic["pid"] = game_actorId;
        dic["token"] = game_token;
        dic["channel"] = GameConfig.Channel.name;
        dic["lang"] = APIGame.languageManager.language;
        dic["udid"] = GameUtil.GetUDID();
        dic["cv"] = GameConfig.Channel.version;
        APIGame.httpManager.POST(game_url1, dic,
        delegate(ResponseResult result)
        {
            Log.Debug("Auth result:", result);
            ServiceResponse response = GameService.CreateResponse<string>(result);

            if (!result.ok)
            {
                // A transport failure re-sends at once, with no delay and no prompt.
                Auth(_data);
            }
            else if (!response.ok)
            {
                ResponseError("Auth error!", response.error);
            }
            else
            {
                AuthOver((string)response.message);
            }
        }, 15);
    }

    /// <summary>
    /// Last step of the authStatus 1 path.
    /// </summary>
    private static void AuthOver(string _game_token)
    {
        Debug.Log("auth over!");
        game_token = _game_token;
        AllAuthOver();
    }

    /// <summary>
    /// Runs before the optional account check, so on each login loginOverCallBack fires before
    /// authOverCallBack.
    /// </summary>
    private static void LoginOver(InitialBean _result)
    {
        Debug.Log("data from game    sessionId:" + MaskSecret(game_token) + "    actorId:" + game_actorId);
        Debug.Log("LoginOver!");
        if (null != loginOverCallBack)
        {
            loginOverCallBack(_result);
        }
    }

    /// <summary>
    /// Links the current account to a platform SDK account. It logs out of the SDK, logs back in,
    /// asks for confirmation and then sends authBindUser through BindGuest.
    /// </summary>
    public static void Bind()
    {
        if (null != showAndHideLoadingCallBack)
        {
            showAndHideLoadingCallBack(true);
        }

        APIGame.sdk.Logout(BindLogoutOver);
    }

    /// <summary>
    /// A failed SDK logout is retried at once until it succeeds; only then is the indicator hidden
    /// and the SDK login started.
    /// </summary>
    private static void BindLogoutOver(SDKResult _result)
    {
        Log.Debug("unity BindLogoutOver be call ====>");
        if (!_result.IsOK)
        {
            APIGame.sdk.Logout(BindLogoutOver);
        }
        else
        {
            if (null != showAndHideLoadingCallBack)
            {
                showAndHideLoadingCallBack(false);
            }
            
            Action<SDKResult> cb = delegate(SDKResult r)
            {
                // UNIC and UNIC_AMAZON never show the HUD, so they have none to remove.
                if (GameConfig.Channel.source != GameConfig.Source.UNIC && GameConfig.Channel.source != GameConfig.Source.UNIC_AMAZON)
                {
                    HUDView.Remove();
                }

                if (!r.IsOK)
                {
                    ShowLoginFailedMessage(r.error);
                }
                else
                {
                    LoginResult rr = r.result as LoginResult;
                    if (null != bindConfirmCallBack)
                    {
                        Action<BindConfirmResult> _callback = delegate(BindConfirmResult _confirmResult)
                        {
                            if (_confirmResult == BindConfirmResult.Confirm)
                            {
                                BindGuest(rr.userId, rr.token);
                            }
                            else if (_confirmResult == BindConfirmResult.ChooseAnotherAccount)
                            {
                                // ChooseAnotherAccount restarts the whole Bind, including another
                                // SDK logout.
                                Bind();
                            }
                        };
                        bindConfirmCallBack(rr.userName, _callback);
                    }
                    else
                    {
                        // Without a confirm handler, the bind goes ahead directly.
                        BindGuest(rr.userId, rr.token);
                    }
                }
            };
            if (GameConfig.Channel.source != GameConfig.Source.UNIC && GameConfig.Channel.source != GameConfig.Source.UNIC_AMAZON)
            {
                HUDView.Show(null);
            }

            APIGame.sdk.Login(cb);
        }
    }

    /// <summary>
    /// Sends the current identity as src "1" with source_token. The new SDK identity goes as nsrc,
    /// the channel source number, with the SDK token as both nstoken and code.
    /// </summary>
    private static void BindGuest(string _userid, string _token)
    {
        if (null != showAndHideLoadingCallBack)
        {
            showAndHideLoadingCallBack(true);
        }

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic["cmd"] = "authBindUser";
        dic["msid"] = msGameUserInitData.gameUser.sessionId;
        dic["src"] = "1";
        dic["stoken"] = source_token;
        dic["nsrc"] = ((int)GameConfig.Channel.source).ToString();
        dic["nstoken"] = _token;
        dic["g"] = 8.ToString();
        dic["mac"] = GameUtil.GetUDID();
        dic["code"] = _token;
        if (GameConfig.Channel.source == GameConfig.Source.APPLE)
        {
            dic["playerId"] = AppleStore.UserData["playerId"];
            dic["bundleId"] = AppleStore.UserData["bundleId"];
            dic["timestamp"] = AppleStore.UserData["timestamp"];
            dic["signature"] = AppleStore.UserData["signature"];
            dic["salt"] = AppleStore.UserData["salt"];
            dic["publickeyurl"] = AppleStore.UserData["publickeyurl"];
            dic[@"alias"] = AppleStore.UserData["alias"];
        }
        APIGame.httpManager.POST(GameService.MAIN_SERVER_URL_OLD, dic,
        delegate(ResponseResult result)
        {
            Log.Debug("BindGuest result:", result);

            ServiceResponse response = GameService.CreateResponse<MSGameUser>(result);

            if (!result.ok)
            {
                // Transport failures retry after 1f with the indicator still shown; it is hidden
                // only once a response arrives.
                Utils.SetTimeout(delegate()
                {
                    BindGuest(_userid,_token);
                }, 1f);
            }
            else
            {
                if (null != showAndHideLoadingCallBack)
                {
                    showAndHideLoadingCallBack(false);
                }

                if (!response.ok)
                {
                    // 1012 offers to switch to the new SDK account as a non-guest through
                    // ChangeAccount; declining, or having no handler, keeps the current account.
                    if (response.error.errorCode == 1012)
                    {
                        if (null != bindChangeAccountCallBack)
                        {
                            Action<bool> backToMainLoading = delegate(bool _b)
                            {
                                if (_b)
                                {
                                    ChangeAccount(false, _userid, _token);
                                }
                            };
                            bindChangeAccountCallBack(backToMainLoading);
                        }
                    }
                    else
                    {
                        ResponseError("BindGuest error!", response.error);
                        //error loading game
                        ReEnterFromMaster();
                    }
                }
                else
                {
                    BindGuestOK(response.message as MSGameUser);
                }
            }
        }, 15);
    }

    private static void BindGuestOK(MSGameUser ms)
    {
        // Replaces the user part of the stored data with the bound user returned by the server.
        msGameUserInitData.gameUser = ms;
        // The self-assignment runs the private setter, which writes the updated data back to
        // PlayerPrefs; without it the change would exist only in memory.
        msGameUserInitData = msGameUserInitData;
        if (null != bindOverCallBack)
        {
            bindOverCallBack();
        }
    }

    public static void Logout()
    {
        if (null != showAndHideLoadingCallBack)
        {
            showAndHideLoadingCallBack(true);
        }
        // Set before the SDK logout so that, if LogoutOver never runs, the next Login still goes
        // through an account check.
        isCheckForce = true;
        APIGame.sdk.Logout(LogoutOver);
    }

    /// <summary>
    /// Same as Logout but skips the SDK call and gives LogoutOver an SDKResult built from two
    /// nulls; if that result is not IsOK, LogoutOver falls back to an SDK logout.
    /// </summary>
    public static void LogoutByThirdparty()
    {
        if (null != showAndHideLoadingCallBack)
        {
            showAndHideLoadingCallBack(true);
        }
        isCheckForce = true;
        LogoutOver(new SDKResult(null, null));
    }

    //HTSDK退出平台回调
    private static void LogoutOver(SDKResult _result)
    {
        // A failed SDK logout is repeated until it succeeds.
        if (!_result.IsOK)
        {
            APIGame.sdk.Logout(LogoutOver);
        }
        else
        {
            APIGame.eventManager.Dispatcher(EventNotifyType.ACTOR_LOGOUT, null);
            if (null != showAndHideLoadingCallBack)
            {
                showAndHideLoadingCallBack(false);
            }
            // BRALEZA returns to main loading and its start view without consulting the handler.
            if (GameConfig.Channel.source == GameConfig.Source.BRALEZA)
            {
                GameUtil.BackToMainLoading(false);
                APIGame.viewManager.ShowView<BralezaStartGameView>();
                return;
            }
            if (null != logoutChangeAccountCallBack)
            {
                Action<bool> backToMainLoading = delegate(bool _isGuest)
                {
                    // XBOXLIVE follows the answer through LoginSync. Elsewhere, a guest answer
                    // wipes stored data and calls Login, which with nothing stored reaches
                    // MasterLogin(true, empty, true) with src 1. A non-guest answer runs the SDK
                    // login.
                    if (GameConfig.Channel.source == GameConfig.Source.XBOXLIVE)
                    {
                        LoginSync(_isGuest);
                    }
                    else if (_isGuest)
                    {
                        ClearData();
                        Login();
                    }
                    else
                    {
                        LoginSync(false);
                    }

                };
                logoutChangeAccountCallBack(backToMainLoading);
            }
            else
            {
                // With no handler assigned, the SDK login runs directly.
                LoginSync(false);
            }
        }
    }

    /// <summary>
    /// Sends the result to ChangeAccount instead of CheckAuthUser, so the account found is adopted
    /// without being compared to the stored user.
    /// </summary>
    private static void LoginSync(bool _isGuest)
    {
        if (_isGuest)
        {
            CheckGuest(ChangeAccount);
        }
        else
        {
            CheckRegistered(ChangeAccount, true);
        }
    }

    /// <summary>
    /// Drops the game session and keeps isCheckForce set until AllAuthOver. It then starts a master
    /// login for the given identity, firing loginStartCallBack.
    /// </summary>
    private static void ChangeAccount(bool _isGuest, string _userId, string _session)
    {
        string s = string.Empty;
        game_token = s;
        game_actorId = s;
        isCheckForce = true;
        source_token = _session;
        MasterLogin(true, _userId, _isGuest);
    }

    private static void AllAuthOver()
    {
        // Clearing the flag marks the login complete, so the next Login may reuse the stored actor
        // id and token.
        isCheckForce = false;
        if (null != authOverCallBack)
        {
            authOverCallBack();
        }
    }

    /// <summary>
    /// Last error text from ResponseError; it starts as "&lt;NULL&gt;" and is read by GetStatusLog.
    /// </summary>
    public static string _lastErr = "<NULL>";
    /// <summary>
    /// Records the error, shows a toast, logs it and reports it. Login state is not changed, so
    /// each caller decides any follow-up.
    /// </summary>
    private static void ResponseError(string _str, ServiceError err)
    {
        _lastErr = Utils.ToSafeString(err);
        UIUtils.ShowErrorToast(err);

        Debug.LogError(string.Format("{0}|{1}", _str, Utils.ToSafeString(err)));
        APIGame.ddnaManager.SendGameFlow("GAMEFLOW_LOGINASYNC_ERROR", string.Format("{0}|{1}", _str, Utils.ToSafeString(err)), string.Empty, string.Empty);
    }

    /// <summary>
    /// Null and empty assignments go through the setters and delete the PlayerPrefs keys;
    /// source_token is left as it is.
    /// </summary>
    private static void ClearData()
    {
        msGameUserInitData = null;
        isCheckForce = false;
        string s = string.Empty;
        game_token = s;
        game_actorId = s;
    }

    /// <summary>
    /// Reports how far login got: 2 once GameData.initialBean exists, 1 with stored master data, 0
    /// otherwise. With nothing recorded it returns "LOGIN_ERROR: 0: &lt;NULL&gt;".
    /// </summary>
    public static string GetStatusLog()
    {
        if (null != GameData.initialBean)
        {
            return string.Format("LOGIN_ERROR: 2: {0}|{1}", GameData.initialBean.actor.id, _lastErr);
        }
        MSGameUserInitData data = msGameUserInitData;
        if (null != data)
        {
            string str = string.Format("{0}|{1}", data.gameUser.id, data.gameUser.userId);
            // With gameUser id 7 and userId "u1", the result reads "LOGIN_ERROR: 1: 7|u1|"
            // followed by createTime, " - ", lastLoginTime, "|" and _lastErr.
            str = string.Format("{0}|{1} - {2}|{3}", str, data.gameUser.createTime, data.gameUser.lastLoginTime, _lastErr);
            return string.Format("LOGIN_ERROR: 1: {0}", str);
        }
        return "LOGIN_ERROR: 0: " + _lastErr;
    }

    public static void ReEnterFromMaster()
    {
        // Outside BRALEZA, Login then finds nothing stored and reaches MasterLogin(true, empty,
        // true). A source_token from this run still goes out as stoken and code.
        ClearData();
        Login();
    }
}
