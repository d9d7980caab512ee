/*
 * Implements the game SDK contract for Google Play on Android by sending JSON requests to the
 * current Android activity and waiting for the replies that SDKResultHandler routes back. Each
 * request starts a WaitActionResult coroutine keyed by a result type. LoginHandler or
 * DefaultHandler then stores the reply under that same key in _actionStatus, which releases the
 * waiting callback. Purchases found in payment or inventory replies are verified with the game
 * server through Recall; in-app items are then consumed and subscriptions synced. Init must run
 * before any other call, since it creates _actionStatus and the error table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayer : HTSDK
{
	public const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	/// <summary>
	/// Holds one pending reply per result type, such as "payment" or "login", as a success or
	/// failure check plus its payload. The handlers write it and WaitActionResult reads and removes
	/// it, so a request's wait key must match the reply type.
	/// </summary>
	private Dictionary<string, Tuple<CheckResult, object>> _actionStatus;

	/// <summary>
	/// Set only by GetAccountIsTest and read by GetIsTestAccount; it stays false until an account
	/// check reply says otherwise.
	/// </summary>
	private bool isTestAccount;

	/// <summary>
	/// Maps native error codes to localized messages; it is filled in Init, so GetErrorMessage
	/// needs Init to have run first.
	/// </summary>
	private Dictionary<int, string> _errors;

	private const string SAVE_ORDER_ID_KEY = "saveOrderId_{0}";

	/// <summary>
	/// Unknown codes fall back to the UNKNOWN_ERROR text: 1003 gives the GOOGLE_PLAY_ERROR_1003
	/// text, while 1234 gives UNKNOWN_ERROR. Codes 2001 and 2002 are present but map to null, so
	/// failures with them carry a null message.
	/// </summary>
	private string GetErrorMessage(int errorCode)
	{
		string value;
		return (!_errors.TryGetValue(errorCode, out value)) ? APIGame.LOC_TEXT("UNKNOWN_ERROR") : value;
	}

	public override void Init()
	{
		_actionStatus = new Dictionary<string, Tuple<CheckResult, object>>();
		GooglePlayer googlePlayer = this;
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(1000, APIGame.LOC_TEXT("GOOGLE_PLAY_ERROR_1000"));
		dictionary.Add(1001, APIGame.LOC_TEXT("GOOGLE_PLAY_ERROR_1001"));
		dictionary.Add(1002, APIGame.LOC_TEXT("GOOGLE_PLAY_ERROR_1002"));
		dictionary.Add(1003, APIGame.LOC_TEXT("GOOGLE_PLAY_ERROR_1003"));
		dictionary.Add(1004, APIGame.LOC_TEXT("GOOGLE_PLAY_ERROR_1004"));
		dictionary.Add(1005, APIGame.LOC_TEXT("GOOGLE_PLAY_ERROR_1005"));
		dictionary.Add(2000, APIGame.LOC_TEXT("GOOGLE_PLAY_ERROR_2000"));
		dictionary.Add(2001, null);
		dictionary.Add(2002, null);
		dictionary.Add(9000, APIGame.LOC_TEXT("GOOGLE_PLAY_ERROR_9000"));
		dictionary.Add(-1002, APIGame.LOC_TEXT("GOOGLE_PLAY_ERROR_-1002"));
		googlePlayer._errors = dictionary;
		// The account check is sent as soon as the table exists, and its reply is awaited under
		// "accountCheck".
		CheckAccountIsTest();
	}

	private void CheckAccountIsTest()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
		dictionary2.Add("name", "GooglePlay");
		dictionary2.Add("method", "CheckAccountIsTest");
		// Here params is the JSON of an empty dictionary, not the empty string used by Login.
		dictionary2.Add("params", JSON.Encode(dictionary));
		APIGame.currentActivity.Call("onCallSDK", JSON.Encode(dictionary2));
		Game.Mono.StartCoroutine(WaitActionResult("accountCheck", GetAccountIsTest));
	}

	private void GetAccountIsTest(SDKResult _result)
	{
		// The payload is result.message as stored by the accountCheck branch of DefaultHandler;
		// only its first element decides the flag.
		List<string> list = _result.result as List<string>;
		string second = list[0];
		string text = list[1];
		if (second == "dontAllow")
		{
			isTestAccount = true;
		}
	}

	public override void Login(Action<SDKResult> callback)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("name", "GooglePlay");
		dictionary.Add("params", string.Empty);
		APIGame.currentActivity.Call("onLogin", JSON.Encode(dictionary));
		// The wait key "login" matches the type that HandlerReal sends to LoginHandler.
		Game.Mono.StartCoroutine(WaitActionResult("login", callback));
	}

	public override void LoginHandler(TPSDKResult result)
	{
		if (result.IsOK)
		{
			// On success, message holds the user id, user name and token at indexes 0, 1 and 2.
			string text = result.message[0];
			LoginResult loginResult = new LoginResult();
			loginResult.userName = result.message[1];
			loginResult.token = result.message[2];
			loginResult.userId = text;
			LoginResult value = loginResult;
			_actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)value);
		}
		else
		{
			Log.Warn(string.Format("Error: Google Login ({0}).", result.errorCode));
			// On 2001 the login request is sent again and nothing is stored, so the coroutine
			// started by Login keeps waiting for the retried reply.
			if (result.errorCode == 2001)
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("name", "GooglePlay");
				dictionary.Add("params", string.Empty);
				APIGame.currentActivity.Call("onLogin", JSON.Encode(dictionary));
				return;
			}
			if (result.errorCode == 2002)
			{
				// On 2002 a dialog is shown, and choosing OK opens this app's details screen in
				// Android settings. The code then falls through and stores a failure with a null
				// message, since 2002 maps to null.
				TipContent content = TipContent.CreateTodoTip(APIGame.LOC_TEXT("GOOGLE_PERMISSIONS_TIPS"), APIGame.LOC_TEXT("BUTTON_030"), APIGame.LOC_TEXT("BUTTON_011"));
				Action<AlertDialog> callback = delegate(AlertDialog type)
				{
					if (type == AlertDialog.OK)
					{
						Log.Debug("Show Settings");
						using (AndroidJavaObject androidJavaObject = new AndroidJavaObject("android.content.Intent", new object[1]
						{
							"android.settings.APPLICATION_DETAILS_SETTINGS"
						}))
						{
							AndroidJavaClass androidJavaClass = new AndroidJavaClass("android.net.Uri");
							AndroidJavaObject value2 = androidJavaClass.CallStatic<AndroidJavaObject>("fromParts", new object[3]
							{
								"package",
								Application.identifier,
								null
							});
							androidJavaObject.Call<AndroidJavaObject>("addFlags", new object[1]
							{
								268435456
							});
							androidJavaObject.Call<AndroidJavaObject>("setData", new object[1]
							{
								value2
							});
							APIGame.currentActivity.Call("startActivity", androidJavaObject);
						}
					}
				};
				SmallWindowView.Show(content, callback);
			}
			// Every failure except 2001 ends here and releases the login waiter with an error.
			_actionStatus[result.type] = Tuple.Create(CheckResult.FAIL(GetErrorMessage(result.errorCode)), (object)null);
		}
	}

	public override void ProductList(List<string> ids, Action<SDKResult> callback)
	{
		if (_actionStatus.ContainsKey("onQueryInventory"))
		{
			Game.Mono.StartCoroutine(WaitActionResult("queryInventory", callback));
			return;
		}
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("name", "GooglePlay");
		dictionary.Add("params", JSON.Encode(ids));
		APIGame.currentActivity.Call("onQueryInventory", JSON.Encode(dictionary));
		int tweenID = -1;
		// The wrapper cancels the pending timeout before forwarding, so the caller's callback runs
		// once, from whichever of the result or the timeout comes first.
		Action<SDKResult> action = delegate(SDKResult _result)
		{
			if (tweenID != -1)
			{
				superTween.SuperTween.Instance.Remove(tweenID);
			}
			callback(_result);
		};
		IEnumerator ie = WaitActionResult("queryInventory", action);
		Action method = delegate
		{
			tweenID = -1;
			// Stopping the coroutine leaves any later queryInventory reply stored in
			// _actionStatus, where the next waiter on that key picks it up.
			Game.Mono.StopCoroutine(ie);
			callback(new SDKResult(new SDKError(1, "onQueryInventory timeout"), null));
		};
		// The timeout is scheduled through SuperTween with a delay of 15f before the coroutine
		// starts, and it reports SDKError code 1.
		tweenID = superTween.SuperTween.Instance.DelayCall(15f, method);
		Game.Mono.StartCoroutine(ie);
	}

	public override void Purchase(long orderId, string productId, string productName, string currency, float cost, string _data, Action<SDKResult> callback)
	{
		// The order id is saved in PlayerPrefs under a key built from the product id before the
		// request goes out; a later purchase of the same product overwrites it.
		SaveOrderId(orderId, productId);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
		dictionary2.Add("orderId", orderId.ToString());
		dictionary2.Add("productId", productId);
		dictionary = dictionary2;
		Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
		dictionary3.Add("name", "GooglePlay");
		dictionary3.Add("params", JSON.Encode(dictionary));
		APIGame.currentActivity.Call("onPayment", JSON.Encode(dictionary3));
		// The reply arrives as a "payment" result, which DefaultHandler hands to Recall before
		// storing it.
		Game.Mono.StartCoroutine(WaitActionResult("payment", callback));
	}

	public override void PurchaseSubscription(long orderId, string productId, string productName, string data, Action<SDKResult> callback)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
		dictionary2.Add("orderId", orderId.ToString());
		dictionary2.Add("productId", productId);
		dictionary = dictionary2;
		// A non-empty data value is passed on as oldProductId; when it is empty the key is left
		// out.
		if (!string.IsNullOrEmpty(data))
		{
			dictionary["oldProductId"] = data;
		}
		Dictionary<string, string> dictionary3 = new Dictionary<string, string>();
		dictionary3.Add("name", "GooglePlay");
		dictionary3.Add("method", "onPaymentSubscription");
		dictionary3.Add("params", JSON.Encode(dictionary));
		APIGame.currentActivity.Call("onCallSDK", JSON.Encode(dictionary3));
		// Subscriptions share the "payment" key with Purchase, so each stored payment reply
		// releases only one of the waiters.
		Game.Mono.StartCoroutine(WaitActionResult("payment", callback));
	}

	public override void RecordingVideo(Action<SDKResult> callback)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("name", "GooglePlay");
		dictionary.Add("method", "RecordingVideo");
		dictionary.Add("params", string.Empty);
		APIGame.currentActivity.Call("onCallSDK", JSON.Encode(dictionary));
		Game.Mono.StartCoroutine(WaitActionResult("recordingVideo", callback));
	}

	public override void QueryInventory(Action<SDKResult> callback)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("name", "GooglePlay");
		dictionary.Add("params", string.Empty);
		APIGame.currentActivity.Call("onCheckInventory", JSON.Encode(dictionary));
		Game.Mono.StartCoroutine(WaitActionResult("payment", callback));
	}

	/// <summary>
	/// Polls each frame until a reply for actionType is stored, then removes it so a later request
	/// waits for a fresh reply. On success the payload becomes the result; on failure the stored
	/// message is wrapped in an SDKError with code 1.
	/// </summary>
	private IEnumerator WaitActionResult(string actionType, Action<SDKResult> callback)
	{
		yield return new WaitUntil(() => _actionStatus.ContainsKey(actionType));
		Tuple<CheckResult, object> checkData = _actionStatus.SafeGet(actionType);
		_actionStatus.Remove(actionType);
		CheckResult first = checkData.First;
		if (first.success)
		{
			callback(new SDKResult(null, checkData.Second));
		}
		else
		{
			callback(new SDKResult(new SDKError(1, checkData.First.message), null));
		}
	}

	public override void DefaultHandler(TPSDKResult result)
	{
		Log.Debug("DefaultHandler:", result.type);
		if (result.IsOK)
		{
			if (result.type == "queryInventory" || result.type == "checkInventory")
			{
				// For inventory replies, message[0] is a JSON map of product prices, message[1] is
				// the count N of pending purchases, and entries 2 to N+1 are purchase JSON. For
				// example, ["{...}", "2", p1, p2] stores the list and calls Recall for p1 and p2.
				string input = result.message.SafeGet(0);
				int num = int.Parse(result.message.SafeGet(1));
				Log.Debug("priceListJson:", input);
				Log.Debug("purchaseNum:", num);
				ThirdPartyProductList thirdPartyProductList = new ThirdPartyProductList("googleplayMobile");
				thirdPartyProductList.noData = false;
				thirdPartyProductList.productList = JSON.Decode<Dictionary<string, string>>(input);
				ThirdPartyProductList value = thirdPartyProductList;
				// The product list is stored before the pending purchases are replayed, so the
				// waiting caller is released however each Recall ends.
				_actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)value);
				for (int i = 0; i < num; i++)
				{
					string input2 = result.message.SafeGet(2 + i);
					Log.Debug("purchaseJson:", input2);
					GooglePurchase purchaseInfo = JSON.Decode<GooglePurchase>(input2);
					Recall(purchaseInfo, delegate(SDKResult sdkResult)
					{
						Debug.Log("Consume result0!");
					});
				}
			}
			else if (result.type == "payment")
			{
				string input3 = result.message[0];
				GooglePurchase purchaseInfo2 = JSON.Decode<GooglePurchase>(input3);
				// The purchase goes to server verification, and the parsed purchase is stored as
				// the payment payload without waiting for that verification to finish.
				Recall(purchaseInfo2, delegate(SDKResult sdkResult)
				{
					Debug.Log("Consume result1!");
				});
				_actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)purchaseInfo2);
			}
			else if (result.type == "consume")
			{
				_actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)null);
			}
			else if (result.type == "logout")
			{
				if (!result.IsOK)
				{
					Toast.Show(GetErrorMessage(result.errorCode));
				}
				_actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)null);
			}
			else if (result.type == "recordingVideo")
			{
				_actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)null);
			}
			else if (result.type == "accountCheck")
			{
				// The whole message list becomes the payload that GetAccountIsTest reads.
				_actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)result.message);
			}
		}
		else if (result.type == "exception" && result.errorCode == 9100)
		{
			string localStackTrace = result.message[0];
			APIGame.ddnaManager.SendExceptionLog(GameData.actor.id.ToString(), GameConfig.Channel.version, GameData.currentServer.id.ToString(), localStackTrace);
		}
		else
		{
			// Any other failed reply stores a failure under its own type, so the waiter for that
			// type receives the localized error text.
			Log.Warn(string.Format("Error: Google Error: {0} ({1}).", result.type, result.errorCode));
			_actionStatus[result.type] = Tuple.Create(CheckResult.FAIL(GetErrorMessage(result.errorCode)), (object)null);
		}
	}

	/// <summary>
	/// Verifies a Google purchase with the game server. A normal purchase carries a numeric
	/// orderId. An orderId of "error" first gets a server order created from the topup option whose
	/// productId matches.
	/// </summary>
	private void Recall(GooglePurchase purchaseInfo, Action<SDKResult> callback)
	{
		if (purchaseInfo.orderId != "error")
		{
			long orderId = Convert.ToInt64(purchaseInfo.orderId);
			GameService.RecallByGooglePlay(orderId, purchaseInfo.originalJson, purchaseInfo.signature, delegate(ServiceResponse response)
			{
				if (GameUtil.CheckResponse(response))
				{
					// In-app items are consumed only after the server accepts them. Any other type
					// is treated as a subscription and synced without consuming, and its callback
					// gets a null SDKResult.
					if (purchaseInfo.type == "inapp")
					{
						Consume(purchaseInfo.productId, callback);
					}
					else
					{
						SubscriptionVO subscriptionVO = new SubscriptionVO();
						subscriptionVO.orderId = purchaseInfo.orderId;
						subscriptionVO.activeTime = purchaseInfo.googleTopupOrder.purchaseTime;
						subscriptionVO.autoRenew = purchaseInfo.googleTopupOrder.autoRenewing;
						subscriptionVO.subscriptionId = purchaseInfo.productId;
						subscriptionVO.token = purchaseInfo.googleTopupOrder.purchaseToken;
						Debug.Log("get subscription**************************************");
						Debug.Log("orderId:" + purchaseInfo.orderId);
						Debug.Log("activeTime:" + purchaseInfo.googleTopupOrder.purchaseTime);
						Debug.Log("autoRenew:" + purchaseInfo.googleTopupOrder.autoRenewing);
						Debug.Log("subscriptionId:" + purchaseInfo.productId);
						Debug.Log("***********************************************");
						GameService.SyncSubscription(subscriptionVO);
						if (callback != null)
						{
							callback(null);
						}
					}
				}
				else if (callback != null && response.error != null)
				{
					callback(new SDKResult(new SDKError(response.error.errorCode, response.error.errorMessage), null));
				}
			});
		}
		else
		{
			Debug.Log("Recall get a promo trade:" + purchaseInfo.productId);
			// A value of -1 means no topup option matched the product id.
			int galaCrystalOptinId = -1;
			string[] paymentMethods = GameConfig.Channel.paymentMethods;
			foreach (string key in paymentMethods)
			{
				List<TopupOption> value;
				if (Payment.topupOptionBoard.options.TryGetValue(key, out value))
				{
					for (int j = 0; j < value.Count; j++)
					{
						if (value[j].productId == purchaseInfo.productId)
						{
							galaCrystalOptinId = value[j].id;
							break;
						}
					}
				}
				break;
			}
			// With no match, nothing is sent to the server and the callback is never invoked.
			if (galaCrystalOptinId != -1)
			{
				Debug.Log("get optionId:" + galaCrystalOptinId);
				long userId = GameData.actor.user.id;
				long actorId = GameData.actor.id;
				int serverId = GameData.currentServer.id;
				string sessionId = GameData.msInitData.gameUser.sessionId;
				// The id of the created order takes the place of the missing Google order id in
				// the verification call, and the crystal balance is synced before consuming.
				GameService.AddOrder(userId, actorId, galaCrystalOptinId.ToString(), serverId, sessionId, "1", delegate(ServiceResponse response2)
				{
					if (GameUtil.CheckResponse(response2))
					{
						TopupOrder topupOrder = response2.message as TopupOrder;
						GameService.RecallByGooglePlay(topupOrder.id, purchaseInfo.originalJson, purchaseInfo.signature, delegate(ServiceResponse response)
						{
							if (GameUtil.CheckResponse(response))
							{
								GameUtil.SynActorCrystal();
								Consume(purchaseInfo.productId, callback);
							}
							else if (callback != null)
							{
								callback(new SDKResult(new SDKError(response.error.errorCode, response.error.errorMessage), null));
							}
						});
					}
				});
			}
			else
			{
				Debug.Log("optionId is -1!");
			}
		}
	}

	/// <summary>
	/// Asks the native side to consume the product and waits for the "consume" reply, which
	/// DefaultHandler stores with a null payload.
	/// </summary>
	private void Consume(string productId, Action<SDKResult> callback)
	{
		Debug.Log("Consume:" + productId);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("name", "GooglePlay");
		dictionary.Add("params", productId);
		APIGame.currentActivity.Call("onConsumeInventory", JSON.Encode(dictionary));
		Game.Mono.StartCoroutine(WaitActionResult("consume", callback));
	}

	public override void Logout(Action<SDKResult> callback)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("name", "GooglePlay");
		dictionary.Add("params", string.Empty);
		APIGame.currentActivity.Call("onLogout", JSON.Encode(dictionary));
		// The "logout" reply is routed by HandlerReal to DefaultHandler, which releases this
		// waiter.
		Game.Mono.StartCoroutine(WaitActionResult("logout", callback));
	}

	public override string GetDeviceTokenPlatform()
	{
		return "GCM";
	}

	private void SaveOrderId(long _orderId, string _productId)
	{
		PlayerPrefs.SetString(string.Format("saveOrderId_{0}", _productId), _orderId.ToString());
	}

	/// <summary>
	/// Returns 0 when no order id was saved for the product; long.Parse throws if the stored text
	/// is not a number.
	/// </summary>
	private long LoadOrderId(string _productId)
	{
		string key = string.Format("saveOrderId_{0}", _productId);
		if (PlayerPrefs.HasKey(key))
		{
			return long.Parse(PlayerPrefs.GetString(key));
		}
		return 0L;
	}

	public override bool GetIsTestAccount()
	{
		return isTestAccount;
	}
}
