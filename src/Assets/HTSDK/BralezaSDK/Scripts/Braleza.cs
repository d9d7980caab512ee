/*
 * Connects the game's HTSDK interface to a native Android SDK. Each request is JSON-encoded and
 * handed to the current activity's onCallSDK, and the native side answers later through
 * DefaultHandler, which dispatches on the reply type. Init stores a static callback and registers
 * the reply method names; the init reply fills the static channel and BI fields. Login, Purchase
 * and Logout store per-call callbacks that DefaultHandler invokes later. A successful login fills
 * UserData and _uid, which Purchase then sends back. The static isLogin flag gates Logout and the
 * role fields that SetExtData sends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Braleza sdk.
/// </summary>
public class Braleza : HTSDK
{
    /// <summary>
    /// Null until the first successful login reply; each later successful login replaces it with a
    /// new dictionary rather than updating the old one.
    /// </summary>
    public static Dictionary<string, string> UserData { get; private set; }
    private const string LOG_TAG = "Braleza Unity ";
    private const string ACTION = "ACTION";
    private const string PHYLUM = "PHYLUM";
    private const string CLASSFIELD = "CLASSFIELD";
    private const string ROLE_ID = "ROLE_ID";
    private const string ROLE_NAME = "ROLE_NAME";
    private const string ROLE_LEVEL = "ROLE_LEVEL";
    private const string ZONE_ID = "ZONE_ID";
    private const string ZONE_NAME = "ZONE_NAME";
    private const string BALANCE = "BALANCE";
    private const string VIP = "VIP";
    private const string PARTYNAME = "PARTY_NAME";
    private const string APP_VERSION = "app_version";
    private const string APP_RES_VERSION = "app_res_version";
    /// <summary>
    /// Used only for the amigo and vivo channels, which are the only channels where Purchase arms a
    /// timeout.
    /// </summary>
    private const int PAY_TIME_OUT_SECONDS = 60;



    /// <summary>
    /// Handle returned by Utils.SetTimeout; every payment reply clears it, so a real reply and a
    /// timeout do not both reach the caller.
    /// </summary>
    private long _payTimeoutId;

    /// <summary>
    /// Static, so it can run before any instance exists. The dictionary gives the native side the
    /// receiver name and the method names for each reply kind. The stored callback runs only if the
    /// init reply carries resultCode 2, and it is not run on failure.
    /// </summary>
    public static void Init(Action callback)
    {
        _sdkInitCallback = callback;
        CallBralezaSDK("doInit",
                      new Dictionary<string, string> { {"name", "APIGame"},
                                                       {"initCallback",    "BralezaInitCallback" },
                                                       {"loginCallback",   "BralezaLoginCallback" },
                                                       {"payCallback",     "BralezaPayCallback" },
                                                       {"logCallback",     "BralezaJavaLogCallback" }
                                                       });
    }

    #region Braleza Callback type
    /// <summary>
    /// Compared with the integer "resultCode" of each reply. In a login reply, any code other than
    /// 3 or 4 falls through to the logged-out branch.
    /// </summary>
    public const int TYPE_INIT_SUCCESS = 2;
    const int TYPE_LOGIN_FAIL = 3;
    const int TYPE_LOGIN_SUCCESS = 4;
    const int Type_Pay_Success = 7;
    const int TYPE_EXIT_CHANNEL = 8;
    #endregion

    /// <summary>
    /// Static and shared by every instance. Login success sets it; login failure, any other login
    /// code and every logout reply clear it.
    /// </summary>
    static bool isLogin;

    static string _biChannel;				// 推广渠道

    string _channel;						// 渠道

    static string _biGameId;				// 推广游戏ID

    string _uid;							// 账户唯一标示

    static string UNIC_LOGOUT = "UNIC_LOGOUT";

    Action<SDKResult> _loginCallback;		// 登录回调

    Action<SDKResult> _payCallback;			// 支付回调

    Action<SDKResult> _logoutCallback;		// 注销回调

    static Action _sdkInitCallback;			// 初始化回调



    /// <summary>
    /// Never reset, and the log upload checks for exactly 3, so only the third failure uploads logs
    /// and later failures do not.
    /// </summary>
    int _loginFailCount;					// 登陆失败的次数

    //HTSDK
    //初始化,登录,购买,购买责询等方法


    public override void Init()
    {

    }

    public override void Login(Action<SDKResult> callback)
    {
        Log.Debug(LOG_TAG, "login be call ====>");
        _loginCallback = callback;
        // Only the value 2 forces a native logout before login; the value 1 that Logout writes
        // does not. The flag is not cleared here.
        var isLogout = (PlayerPrefs.GetInt("IS_UNIC_LOGOUT") == 2);

        APIGame.ddnaManager.SendBralezaEvent("BRALEZA_LOGIN", _channel,isLogout.ToString());
        // Skipped for baidu and pps. doLogout and doLogin are sent one after the other without
        // waiting for the logout reply.
        if (isLogout && _channel != "baidu" && _channel != "pps")
            CallBralezaSDK("doLogout", new Dictionary<string, string> { { "name", UNIC_LOGOUT } });

        CallBralezaSDK("doLogin");
    }

    public override void Logout(Action<SDKResult> callback)
    {
        Log.Debug(LOG_TAG, "Logout be call ===>", isLogin);
        // When not logged in, the caller gets an immediate OK result, meaning no error. Otherwise
        // the callback waits for the "logout" reply.
        if (isLogin)
        {
            _logoutCallback = callback;
            PlayerPrefs.SetInt("IS_UNIC_LOGOUT", 1);
            CallBralezaSDK("doLogout", new Dictionary<string, string> { { "name", UNIC_LOGOUT } });
        }
        else
            callback(new SDKResult());
    }

   public override  void DefaultHandler(TPSDKResult tpsdkResult)
    {
        Log.Debug(LOG_TAG," DefaultHandler call=====>");
        // Only the first message element is parsed. It must be JSON with an integer resultCode and
        // a "data" field whose shape depends on the type.
        var result = tpsdkResult.message[0];
        Log.Debug(LOG_TAG,"result type = ",tpsdkResult.type);
		JSONNode resultData = LitJson.JSON.Parse(result);
		int resultCode = resultData ["resultCode"].AsInt;
		string type = tpsdkResult.type;
        switch (type)
			{
			case "init":
				if (resultCode == TYPE_INIT_SUCCESS)
				{
					Log.Debug(LOG_TAG,"fastaccess_Unity init success");
					// Here "data" is a JSON string and is parsed a second time, whereas login
					// reads "data" directly as an object.
					string sdkInitMsg = resultData ["data"].Value;
                        APIGame.ddnaManager.SendBralezaEvent("BRALEZA_SDK_INIT", "success", sdkInitMsg);
                        JSONNode sdkInitData = LitJson.JSON.Parse(sdkInitMsg);
					_biChannel = sdkInitData["biChannel"].Value;
					_channel = sdkInitData["channel"].Value;
					_biGameId = sdkInitData["biGameId"].Value;
					Log.Debug("_biChannel=====>",_biChannel);
					Log.Debug("_biGameId=====>",_biGameId);
					if(_sdkInitCallback != null) 
					{
						_sdkInitCallback();
					}

				}
				else
				{
					Log.Debug(LOG_TAG,"fastaccess_Unity init fail");
                        // The failure goes to SendGameFlow, not SendBralezaEvent, and
                        // _sdkInitCallback is not called.
                        APIGame.ddnaManager.SendGameFlow("BRALEZA_SDK_INIT", "fail", result, string.Empty);
                    }
				break;
			case "login":
                    if (resultCode == TYPE_LOGIN_SUCCESS)
                    {
                        // Success removes the start-game view; the failure branch below shows it
                        // again.
                        APIGame.viewManager.RemoveView<BralezaStartGameView>();
                        isLogin = true;
					JSONClass loginData = resultData ["data"].AsObject;					
					// Kept on the instance so Purchase can put it into callbackInfo.
					_uid = loginData["uid"].Value;
					string uid = loginData["uid"].Value;
					Log.Debug(LOG_TAG, "uid=",uid);
					string token = loginData["accessToken"].Value;
					Log.Debug(LOG_TAG,"token received");
					string channelId = loginData["channelId"].Value;
					Log.Debug(LOG_TAG," channelid=",channelId);
					string channel = loginData["channel"].Value;
					Log.Debug(LOG_TAG," channelname=",channel);
					string productId = loginData["productId"].Value;
					string channeluid = loginData["channelUid"].Value;
                        APIGame.ddnaManager.SendBralezaEvent("BRALEZA_SDK_LOGIN", "success", uid);
                        UserData = new Dictionary<string, string>();
					UserData["uid"]=uid;
					UserData["channelid"]=channelId;
					UserData["channel"]=channel;
					UserData["channeluid"]=channeluid;
					UserData["token"]=token;
					UserData["productid"]=productId;

					// userName is always empty. Because the error is null, the caller sees IsOK as
					// true.
					var testResult = new LoginResult {
						token = token,
						userId = uid,
						userName = string.Empty
					};

					// Precondition: Login must have set _loginCallback before a login reply
					// arrives.
					_loginCallback(new SDKResult (null,testResult));
				}
				else if(resultCode == TYPE_LOGIN_FAIL)
				{			
					_loginFailCount++;
					isLogin = false;
					JSONClass code = resultData ["data"].AsObject;
					Log.Debug(LOG_TAG, "customParams:" + code["customParams"].Value);
                        APIGame.ddnaManager.SendBralezaEvent("BRALEZA_SDK_LOGIN", "fail", result);
                        APIGame.viewManager.ShowView<BralezaStartGameView>(null);
                        _loginCallback(new SDKResult (new SDKError(resultCode),null));
					if( _loginFailCount == 3 ) APIGame.UpLoadLogData();

				}
				else
				{
					// Unknown login codes only mark the player as logged out and report the event;
					// _loginCallback is not invoked.
					isLogin = false;
					JSONClass code = resultData ["data"].AsObject;
					Log.Debug(LOG_TAG, "customParams:" + code["customParams"].Value);
                        APIGame.ddnaManager.SendBralezaEvent("BRALEZA_SDK_LOGOUT", string.Empty, result);
                    }
				break;
			case "payment":
					// Cleared for both success and failure replies before either callback runs.
					Utils.ClearTimeout(_payTimeoutId);
					if(resultCode == Type_Pay_Success)
					{
						Log.Debug(LOG_TAG, "pay success");
						// Success carries neither an error nor a payload. Failure always reports
						// code 1 with "pay fail", whatever the native code was.
						_payCallback(new SDKResult (null,null));
					}
					else
					{
						Log.Debug(LOG_TAG, "pay fail");
						_payCallback(new SDKResult (new SDKError(1, "pay fail"),null));
					}
				break;
			case "exit":
					Log.Debug(LOG_TAG, "exit game call back <==============");
					// Both branches do the same thing; the code only changes the log text.
					if(resultCode == TYPE_EXIT_CHANNEL)
					{
						Log.Debug(LOG_TAG, "onChannelExit");
						ReleaseResource();
						APIGame.Exit();
					}
					else
					{
						Log.Debug(LOG_TAG, "onGameExit");
						ReleaseResource();
						APIGame.Exit();
					}
				break;
			case "logout":
				Log.Debug(LOG_TAG, " logout callback be call .......");
                    APIGame.ddnaManager.SendBralezaEvent("BRALEZA_SDK_LOGOUT", "LOGOUT", result);
                    // _logoutCallback is not cleared after use, so every later logout reply
                    // invokes it again.
                    isLogin = false;
				if (_logoutCallback != null)
					_logoutCallback(new SDKResult (null, null));
				break;
			default:
					Log.Debug("nothing to do");
                    APIGame.ddnaManager.SendBralezaEvent("BRALEZA_SDK_???", tpsdkResult.type.ToString(), result);
                    break;
		}

	}

	public override void ProductList(List<string> ids,Action<SDKResult> callback) {
		// Returns a placeholder list flagged noData without asking the native side; ids is
		// ignored.
		var productList = new ThirdPartyProductList("testMobile");
		productList.noData = true;
		callback(new SDKResult(null, productList));
	}

	//购买
    public override void Purchase(long orderId, string productId,string productName, string currency, float cost, string data, Action<SDKResult> callback)
    {
        Log.Debug(LOG_TAG, "Purchase be call ====>");
	        //开启支付计时器(setTimeout)
	        if( _channel == "amigo" || _channel == "vivo")
	        {
	            // For other channels the caller waits only for the native payment reply.
	            SetPayTimeout();
	        }
        // Replaced on each call, so if a second purchase starts before the first reply arrives,
        // that reply goes to the newer callback.
        _payCallback = callback;

        var extra = new Dictionary<string, string>();

        // Scales the cost by 100 and formats it with the invariant culture, so the decimal
        // separator is '.'. For example, cost 6 becomes "600".
        var cost_string = (cost * 10 * 10).ToString(System.Globalization.CultureInfo.InvariantCulture);
        extra["amount"] = cost_string;
        extra["itemName"] = productName;

        // callbackInfo is itself a JSON string stored inside extra, so CallBralezaSDK encodes it a
        // second time. It carries the order id, the payment gateway, the same amount and the uid
        // from the last successful login.
        extra["callbackInfo"] = JSON.Encode(new Dictionary<string, string>
        { { "oid", orderId.ToString() },
         {"g", GameConfig.Channel.paymentGateway},
          {"amount", cost_string },
         { "uid", _uid },
    });
        CallBralezaSDK("doPay", extra);       
    }

    #region

    /// <summary>
    /// 付费定时回调
    /// </summary>
    private void SetPayTimeout()
    {
        // On expiry it reports a timeout failure through the current _payCallback; a payment reply
        // clears it first.
        _payTimeoutId = Utils.SetTimeout(() =>
        {
            Debug.Log("Braleza Unity pay fail : time out !");
            _payCallback(new SDKResult(new SDKError(1, "pay fail: time out")));
        }, PAY_TIME_OUT_SECONDS, true);
    }

    #endregion

    public override void SetExtData(string status)
    {
        var extInfo = new Dictionary<string, string>();
        // Role, server, balance and version fields are added only after login, and they read
        // GameData.actor and GameData.currentServer. VIP is fixed at "1", and both version keys
        // use the same channel version.
        if (isLogin)//需要登录
        {
            var actor = GameData.actor;
            extInfo.Add(ROLE_ID, actor.id.ToString());
            extInfo.Add(ROLE_NAME, actor.name);
            extInfo.Add(ROLE_LEVEL, actor.level.ToString());
            extInfo.Add(ZONE_ID, GameData.currentServer.id.ToString());
            extInfo.Add(ZONE_NAME, GameData.currentServer.name);
            extInfo.Add(BALANCE, actor.GetMoney(MoneyType.Diamond).amount.ToString());
            extInfo.Add(VIP, "1");
            // Falls back to the literal "无帮派" when there is no guild or the guild name is empty.
            extInfo.Add(PARTYNAME, actor.guild == null || string.IsNullOrEmpty(actor.guild.name) ? "无帮派" : actor.guild.name);
            extInfo.Add(APP_VERSION, GameConfig.Channel.version);
            extInfo.Add(APP_RES_VERSION, GameConfig.Channel.version);
            extInfo.Add("level_up", "2");
        }
		// A null status, or one that matches no case, sends nothing. Each case fixes ACTION,
		// PHYLUM and CLASSFIELD; for example, "cg_result_pass" sends ACTION "cg_result", PHYLUM
		// "5" and CLASSFIELD "pass".
		if(status!=null)
		{
			switch (status)
			{
			case "3":
				// Status "3" is sent only for a new player; otherwise nothing goes out.
				if(GameData.msInitData.newPlayer)
				{
					extInfo.Add(ACTION, "3");
					extInfo.Add(PHYLUM, "");
					extInfo.Add(CLASSFIELD, "");
					CallBralezaSDK("setExtData", extInfo);
				}
				break;
			case "1":
				extInfo.Add(ACTION, status);
				extInfo.Add(PHYLUM, "30");//登录期内设置为30，所有玩家成功进入游戏世界后，游戏调用此方法一次，全程只调用一次
				extInfo.Add(CLASSFIELD, "");
				CallBralezaSDK("setExtData", extInfo);
				break;
			case "2":
					extInfo.Add(ACTION, status);
					extInfo.Add(PHYLUM, "");
					extInfo.Add(CLASSFIELD, "");
					CallBralezaSDK("setExtData", extInfo);
				break;
			case "cg_start":
				extInfo.Add(ACTION, "cg_start");
				extInfo.Add(PHYLUM, "4");
				extInfo.Add(CLASSFIELD, "start");
				CallBralezaSDK("setExtData", extInfo);
				break;
			case "cg_result_ok":
				extInfo.Add(ACTION, "cg_result");
				extInfo.Add(PHYLUM, "5");
				extInfo.Add(CLASSFIELD, "ok");
				CallBralezaSDK("setExtData", extInfo);
				break;
			case "cg_result_pass":
				extInfo.Add(ACTION, "cg_result");
				extInfo.Add(PHYLUM, "5");
				extInfo.Add(CLASSFIELD, "pass");
				CallBralezaSDK("setExtData", extInfo);
				break;
			case "cg_result_fail":
				extInfo.Add(ACTION, "cg_result");
				extInfo.Add(PHYLUM, "5");
				extInfo.Add(CLASSFIELD, "fail");
				CallBralezaSDK("setExtData", extInfo);
				break;
			case "hotupdate_start":
				extInfo.Add(ACTION, "hotupdate");
				extInfo.Add(PHYLUM, "6");
				extInfo.Add(CLASSFIELD, "start");
				CallBralezaSDK("setExtData", extInfo);
				break;
			case "hotupdate_end_ok":
				extInfo.Add(ACTION, "hotupdate_result");
				extInfo.Add(PHYLUM, "7");
				extInfo.Add(CLASSFIELD, "ok");
				CallBralezaSDK("setExtData", extInfo);
				break;
			case "hotupdate_end_pass":
				extInfo.Add(ACTION, "hotupdate_result");
				extInfo.Add(PHYLUM, "7");
				extInfo.Add(CLASSFIELD, "pass");
				CallBralezaSDK("setExtData", extInfo);
				break;
			case "hotupdate_end_fail":
				extInfo.Add(ACTION, "hotupdate_result");
				extInfo.Add(PHYLUM, "7");
				extInfo.Add(CLASSFIELD, "fail");
				CallBralezaSDK("setExtData", extInfo);
				break;
			case "task_start":
					// The task, battle and guide statuses pass the status itself as ACTION, with
					// PHYLUM codes 50 to 58.
					extInfo.Add(ACTION, status);
					extInfo.Add(PHYLUM, "50");
					extInfo.Add(CLASSFIELD, "");
					CallBralezaSDK("setExtData", extInfo);
					break;
                case "task_end":
                    extInfo.Add(ACTION, status);
                    extInfo.Add(PHYLUM, "51");
                    extInfo.Add(CLASSFIELD, "");
                    CallBralezaSDK("setExtData", extInfo);
                    break;
                case "battle_start":
                    extInfo.Add(ACTION, status);
                    extInfo.Add(PHYLUM, "52");
                    extInfo.Add(CLASSFIELD, "");
                    CallBralezaSDK("setExtData", extInfo);
                    break;
                case "battle_round_one":
                    extInfo.Add(ACTION, status);
                    extInfo.Add(PHYLUM, "53");
                    extInfo.Add(CLASSFIELD, "");
                    CallBralezaSDK("setExtData", extInfo);
                    break;
                case "battle_round_two":
                    extInfo.Add(ACTION, status);
                    extInfo.Add(PHYLUM, "54");
                    extInfo.Add(CLASSFIELD, "");
                    CallBralezaSDK("setExtData", extInfo);
                    break;
                case "battle_round_three":
                    extInfo.Add(ACTION, status);
                    extInfo.Add(PHYLUM, "55");
                    extInfo.Add(CLASSFIELD, "");
                    CallBralezaSDK("setExtData", extInfo);
                    break;
                case "battle_round_four":
                    extInfo.Add(ACTION, status);
                    extInfo.Add(PHYLUM, "56");
                    extInfo.Add(CLASSFIELD, "");
                    CallBralezaSDK("setExtData", extInfo);
                    break;
                case "battle_end":
                    extInfo.Add(ACTION, status);
                    extInfo.Add(PHYLUM, "57");
                    extInfo.Add(CLASSFIELD, "");
                    CallBralezaSDK("setExtData", extInfo);
                    break;
                case "guide_course_end":
                    extInfo.Add(ACTION, status.ToString());
                    extInfo.Add(PHYLUM, "58");
                    extInfo.Add(CLASSFIELD, "");
                    CallBralezaSDK("setExtData", extInfo);
                    break;
            }
		}
     }

	public override void Exit() 
	{ 
		// Does not exit directly: the native "exit" reply makes DefaultHandler release resources
		// and call APIGame.Exit.
		Log.Debug(LOG_TAG, "Exit be call ====>");
		var extra = new Dictionary<string, string>();
		extra.Add("name","APIGame");
		extra.Add("exitCallbackMethod","BralezaExitCallback");
		CallBralezaSDK("doExit",extra);
	}

	void ReleaseResource()
	{
		Log.Debug(LOG_TAG, "ReleaseResource be call ====>");
		CallBralezaSDK("releaseResource");
	}

    /// <summary>
    /// Static so the static Init can use it. It wraps the method name and JSON params (an empty
    /// string when data is null) in an envelope named "Braleza", reports the call as an analytics
    /// event, then passes the encoded envelope to the activity's onCallSDK.
    /// </summary>
    static void CallBralezaSDK(string methodName, Dictionary<string, string> data = null)
    {
        string paramsStr = (data == null) ? string.Empty : JSON.Encode(data);
        var arguments = new Dictionary<string, string> {
            { "name", "Braleza"},
            { "method", methodName},
            { "params", paramsStr}
        };
        APIGame.ddnaManager.SendBralezaEvent("BRALEZA_CALL_SDK", methodName, paramsStr);
        APIGame.currentActivity.Call("onCallSDK", new object[] { JSON.Encode(arguments) });
    }

	/// <summary>
	/// 获取推广渠道
	/// </summary>
	/// <returns>The channel.</returns>
	public static string GetBIChannel()
	{
		// Null until an init reply with resultCode 2 has been handled.
		return _biChannel;
	}
	}
