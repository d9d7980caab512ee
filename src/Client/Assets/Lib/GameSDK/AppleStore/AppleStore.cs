/*
 * Wraps the native Apple store bridge for login, product queries, purchases and restores, and
 * turns its asynchronous replies into callbacks. Each request sends an action name through
 * NorrorixApple and starts a coroutine that waits for that name to appear in _actionStatus. The
 * native replies arrive in LoginHandler or DefaultHandler, which store the result under the same
 * name and so release the waiting coroutine. A finished purchase is reported only after its
 * receipt has been checked with the game server in Recall.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AppleStore : HTSDK
{
    /// <summary>
    /// Filled from the native login reply and cleared on logout, and shared by every instance
    /// because it is static.
    /// </summary>
    public static Dictionary<string, string> UserData { get; private set; }
    /// <summary>
    /// Compared by Recall with the first value of a checkInventory reply, to decide between
    /// consuming the transaction and showing a completion toast.
    /// </summary>
    private const int VERIFY_TYPE_PURCHASE = 1;
    private const int VERIFY_TYPE_RESTORE = 2;

    /// <summary>
    /// Maps an action name to its result and payload; the handlers write entries and
    /// WaitActionResult reads and removes them, so Init must run before any request.
    /// </summary>
    private Dictionary<string, Tuple<CheckResult, object>> _actionStatus;

    public AppleStore()
    {
    }

    public override void Init()
    {
        _actionStatus = new Dictionary<string, Tuple<CheckResult, System.Object>>();
    }

    public override void Login(Action<SDKResult> callback)
    {
        Log.Debug("AppleStore.Login...");
        // Clears any earlier login result so that the new coroutine does not return it at once.
        _actionStatus.Remove(Actions.login.ToString());
        NorrorixApple.SendMessage(Actions.login.ToString(), string.Empty);
        Game.Mono.StartCoroutine(WaitActionResult(Actions.login.ToString(), callback));
    }

    public override void ProductList(List<string> ids, Action<SDKResult> callback)
    {
        NorrorixApple.SendMessage(Actions.queryInventory.ToString(), JSON.Encode(ids));
        Game.Mono.StartCoroutine(WaitActionResult(Actions.queryInventory.ToString(), callback));
    }

    /// <summary>
    /// Only productId and orderId reach the native side, as a two-element JSON string array; the
    /// other arguments are not used here.
    /// </summary>
    public override void Purchase(long orderId, string productId, string productName, string currency, float cost, string _data, Action<SDKResult> callback)
    {
        string jsonData = JSON.Encode(new string[] {
            productId,
            orderId.ToString()
        });
        NorrorixApple.SendMessage(Actions.payment.ToString(), jsonData);
        Game.Mono.StartCoroutine(WaitActionResult(Actions.payment.ToString(), callback));
    }

    public override void PurchaseSubscription(long orderId, string productId, string productName, string _data, Action<SDKResult> callback)
    {
        // Subscriptions go through the same payment flow as a one-time purchase, with a
        // placeholder currency and zero cost.
        Purchase(orderId, productId, productName, "$", 0f, _data, callback);
    }

    public override void Restore(Action<SDKResult> callback)
    {
        string jsonData = JSON.Encode(new string[0]);
        NorrorixApple.SendMessage(Actions.restore.ToString(), jsonData);
        Game.Mono.StartCoroutine(WaitActionResult(Actions.restore.ToString(), callback));
    }

    public override void Logout(Action<SDKResult> callback)
    {
        Log.Debug("AppleStore.Logout...");
        UserData = null;
        callback(new SDKResult(null, null));
    }

    /// <summary>
    /// Checks the dictionary once per frame until a handler has stored an entry for actionType,
    /// then passes it to the callback as a success payload or as an SDKError.
    /// </summary>
    IEnumerator WaitActionResult(string actionType, Action<SDKResult> callback)
    {
        Log.Debug("WaitActionResult:", actionType, _actionStatus.ContainsKey(actionType));
        yield return new WaitUntil(() => _actionStatus.ContainsKey(actionType));
        var checkData = _actionStatus.SafeGet(actionType);
        // Removing the entry lets a later request for the same action wait for a new reply instead
        // of reusing this one.
        _actionStatus.Remove(actionType);
        if (checkData.First.success)
        {
            callback(new SDKResult(null, checkData.Second));
        }
        else
        {
            // Failure entries store the native error code as their message text, so it is parsed
            // back into a number here.
            int errorCode = checkData.First.message.CheckInt();
            string errorMessage = null;
            if (checkData.Second is TPSDKResult)
                errorMessage = ((TPSDKResult)checkData.Second).message.First();

            // Only a stored TPSDKResult, as a failed login keeps, supplies a readable message;
            // otherwise the code text itself is used as the message.
            callback(new SDKResult(new SDKError(errorCode, errorMessage ?? checkData.First.message), null));
        }
    }

    public override void LoginHandler(TPSDKResult result)
    {
        Log.Debug("AppleStore:LoginHandler:", result);
        if (result.IsOK)
        {
            // The reply is a JSON array of eight strings in a fixed order, read by position below.
            List<string> tempdata = JSON.Decode<List<string>>(result.message.First());

            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("publickeyurl", tempdata[0]);
            dictionary.Add("signature", tempdata[1]);
            dictionary.Add("salt", tempdata[2]);
            dictionary.Add("timestamp", tempdata[3]);
            dictionary.Add("playerId", tempdata[4]);
            dictionary.Add("displayName", tempdata[5]);
            dictionary.Add("alias", tempdata[6]);
            dictionary.Add("bundleId", tempdata[7]);

            UserData = dictionary;

            LoginResult loginResult = new LoginResult();
            loginResult.userId = UserData["playerId"];
            loginResult.userName = UserData["alias"];
            // The token is the player id as well; the signature fields stay available through
            // UserData.
            loginResult.token = loginResult.userId;
            _actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (System.Object)loginResult);
        }
        else
        {
            Log.Error("GameCenter login failed:", result.errorCode, result.message.First());
            _actionStatus[result.type] = Tuple.Create(CheckResult.FAIL(result.errorCode.ToString()), (System.Object)result);
        }
    }

    public override void DefaultHandler(TPSDKResult result)
    {
        Log.Debug("AppleStore - DefaultHandler:", result.type);
        // On any native failure, the error is logged, sent as a game-flow event and stored as a
        // failed result, and the switch below is skipped.
        if (!result.IsOK)
        {
            Log.Error("AppleStore Error:", result.type, result.errorCode, result.message.First());
            APIGame.ddnaManager.SendGameFlow(GameFlowAction.GAMEFLOW_PURCHASE.ToString(), result.type, result.errorCode.ToString(), result.message.First());
            _actionStatus[result.type] = Tuple.Create(CheckResult.FAIL(result.errorCode.ToString()), (System.Object)null);
            // These two codes fail without a toast; every other code shows the native message for
            // two seconds.
            if (result.errorCode != 2004 && result.errorCode != 3001)
            {
                var msg = result.message == null ? string.Empty : result.message.SafeGet(0);
                Toast.Show(msg, 2f);
            }
            return;
        }
        switch (result.type)
        {
            case "queryInventory":
                string priceListJson = result.message.SafeGet(0);
                Log.Debug("priceListJson:", priceListJson);

                string paymentMethod = GameConfig.Channel.paymentMethods.First();
                var priceList = new ThirdPartyProductList(paymentMethod);
                priceList.noData = false;
                // The reply holds a JSON object that is decoded into the product list and tagged
                // with the channel's first payment method.
                priceList.productList = JSON.Decode<Dictionary<string, string>>(priceListJson);

                _actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (System.Object)priceList);
                break;
            case "payment":
                // No result is stored here; the waiting payment coroutine is released later by the
                // checkInventory branch.
                Log.Debug("Purchase finished.");
                break;
            case "restore":
                _actionStatus[Actions.restore.ToString()] = Tuple.Create(CheckResult.SUCCESS, (System.Object)result.message.First());
                break;
            case "checkInventory":
                {
                    // The reply is a five-string JSON array: verify type, order id, transaction
                    // id, product id and receipt.
                    List<string> tempData = JSON.Decode<List<string>>(result.message.First());
                    int verifyType = tempData[0].CheckInt();
                    string orderId = tempData[1];
                    string transId = tempData[2];
                    string productId = tempData[3];
                    string receipt = tempData[4];
                    var purchaseResult = new ApplePurchase();
                    purchaseResult.orderId = orderId;
                    purchaseResult.productId = productId;
                    purchaseResult.transactionId = transId;
                    APIGame.ddnaManager.SendGameFlow(GameFlowAction.GAMEFLOW_PURCHASE.ToString(), "RECALL", orderId + "|" + productId + "|" + transId + "|", string.Empty);
                    Recall(verifyType, orderId, transId, receipt, (sdkResult) =>
                    {
                        if (sdkResult.IsOK)
                        {
                            // The purchase is marked as sandbox only when the server result text
                            // is exactly "sandbox"; any other value, or null, gives false.
                            bool success = (sdkResult.result != null && sdkResult.result.ToString() == "sandbox");
                            purchaseResult.isSandbox = success;
                            Log.Debug("Purchase is sandbox:", success);
                            // Stored under "payment" so that the coroutine started by Purchase
                            // receives this purchase record.
                            _actionStatus["payment"] = Tuple.Create(CheckResult.SUCCESS, (System.Object)purchaseResult);
                            GameUtil.SynActorCrystal();
                        }
                        else
                        {
                            _actionStatus["payment"] = Tuple.Create(CheckResult.FAIL(sdkResult.error.message), (System.Object)null);
                        }
                    });
                }
                break;
        }
    }

    /// <summary>
    /// Sends the receipt to the game server with a loading indicator shown, then tells the native
    /// side or the player what happened, depending on verifyType.
    /// </summary>
    void Recall(int verifyType, string orderId, string transId, string receipt, Action<SDKResult> callback)
    {
        Log.Debug("AppleStore recall:", orderId, transId);

        HUDLoading.Show();
        GameService.RecallByAppleStore(orderId, transId, receipt, response =>
        {
            HUDLoading.Remove();
            if (GameUtil.CheckResponse(response, true, true))
            {
                if (verifyType == VERIFY_TYPE_PURCHASE)
                {
                    // After the server accepts a purchase, the transaction id is sent back so the
                    // native side can consume it.
                    NorrorixApple.SendMessage(Actions.consume.ToString(), transId);
                }
                else if (verifyType == VERIFY_TYPE_RESTORE)
                {
                    Toast.Show(APIGame.LOC_TEXT("COMMON_PROCESS_COMPLETE"), 2f);
                }
                if (callback != null) callback(new SDKResult(null, response.message));
            }
            else if (response.error != null && response.error.errorCode == -1)
            {
                // Error code -1 retries the same request after two seconds, as often as it keeps
                // coming back, and the callback waits until another outcome arrives.
                Utils.SetTimeout(() => Recall(verifyType, orderId, transId, receipt, callback), 2f);
            }
            else if (callback != null)
            {
                callback(new SDKResult(new SDKError(response.error.errorCode, response.error.errorMessage), null));
            }
        });
    }

    public override string GetDeviceTokenPlatform()
    {
        return "APNS";
    }
}
