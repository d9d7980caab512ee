/*
 * Bridges the game to the Samsung in-app store on Android: requests go to the current activity as
 * encoded dictionaries, and replies come back asynchronously through DefaultHandler. Each request
 * method starts a WaitActionResult coroutine keyed by a reply type. DefaultHandler stores the
 * reply in _actionStatus under that key, and the coroutine takes it out and invokes the caller's
 * callback. ProductList and both purchase methods also arm a SuperTween delay that stops the
 * coroutine and reports a timeout error if no reply comes. Completed purchases, and unclaimed ones
 * found by an inventory check, are confirmed with the game server through Recall and then consumed
 * on the device.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SamsungStore : HTSDK
{
    /// <summary>
    /// Mailbox between DefaultHandler and WaitActionResult: keys are reply types such as "payment"
    /// or "consume", and values pair success or failure with the payload. An entry lasts only until
    /// one waiting coroutine reads and removes it, so two waits on the same key share a single
    /// reply and the other keeps waiting.
    /// </summary>
    private Dictionary<String, Tuple<CheckResult, System.Object>> _actionStatus;
    

    public SamsungStore()
    {

    }

    public override void Init()
    {
        // Created here rather than in the constructor, so any request made before Init fails on a
        // null dictionary.
        _actionStatus = new Dictionary<string, Tuple<CheckResult, object>>();
        
    }

    public override void Login(Action<SDKResult> callback)
    {

    }

    /// <summary>
    /// 获取产品列表
    /// </summary>
    /// <param name="ids"></param>
    /// <param name="callback"></param>
    public override void ProductList(List<string> ids, Action<SDKResult> callback)
    {
        // When an entry under this key already exists, no new request is sent; the call only waits
        // for a "queryInventory" reply, with no timeout.
        if (_actionStatus.ContainsKey("onQueryInventory"))
        {
            Game.Mono.StartCoroutine(WaitActionResult("queryInventory", callback));
        }
        else
        {

            var parameters = new Dictionary<String, string>();
            parameters.Add("name", "Samsung");
            // The id list is encoded on its own and then nested inside the encoded outer
            // dictionary.
            parameters.Add("params", ids.Encode());
            APIGame.currentActivity.Call("onQueryInventory", parameters.Encode());

            // Shared by both closures below: endHandler cancels the delay when a reply comes
            // first, and timeoutHandler resets it to -1 when the delay fires first.
            int tweenID = -1;

            Action<SDKResult> endHandler = delegate (SDKResult _result)
            {
                if (tweenID != -1)
                {
                    superTween.SuperTween.Instance.Remove(tweenID);
                }
                callback(_result);
            };

            // The coroutine gets endHandler rather than callback, so a reply in time removes the
            // 15-second delay before the caller is told.
            IEnumerator ie = WaitActionResult("queryInventory", endHandler);

            Action timeoutHandler = delegate()
            {
                tweenID = -1;

                // Stopping the coroutine keeps a late reply from reaching the caller after the
                // timeout error; the entry that reply writes stays in _actionStatus for a later
                // wait.
                Game.Mono.StopCoroutine(ie);

                callback(new SDKResult(new SDKError(1, "onQueryInventory timeout"), null));
            };
            tweenID = superTween.SuperTween.Instance.DelayCall(15, timeoutHandler);

            Game.Mono.StartCoroutine(ie);
        }

    }
    public override void Purchase(long orderId, string productId, string productName, string currency, float cost, string data, Action<SDKResult> callback)
    {
        var paramDic = new Dictionary<String, string>();
        // Only the order id, as a string, and the product id reach the store; name, currency, cost
        // and data are not forwarded.
        paramDic.Add("orderId", orderId.ToString());
        paramDic.Add("productId", productId);

        var parameters = new Dictionary<String, string>();
        parameters.Add("name", "Samsung");
        parameters.Add("params", paramDic.Encode());
        APIGame.currentActivity.Call("onPayment", parameters.Encode());

        int tweenID = -1;

        Action<SDKResult> endHandler = delegate (SDKResult _result)
        {
            if (tweenID != -1)
            {
                superTween.SuperTween.Instance.Remove(tweenID);
            }
            callback(_result);
        };

        // Same reply-or-timeout pattern as ProductList, with a 5-second limit and the "payment"
        // reply key.
        IEnumerator ie = WaitActionResult("payment", endHandler);

        Action timeoutHandler = delegate()
        {
            tweenID = -1;

            Game.Mono.StopCoroutine(ie);

            callback(new SDKResult(new SDKError(1, "Purchase timeout"), null));
        };
        tweenID = superTween.SuperTween.Instance.DelayCall(5, timeoutHandler);

        Game.Mono.StartCoroutine(ie);
    }

    public override void PurchaseSubscription(long orderId, string productId, string productName, string data, Action<SDKResult> callback)
    {
        var paramDic = new Dictionary<String, string>();
        paramDic.Add("orderId", orderId.ToString());
        paramDic.Add("productId", productId);

        var parameters = new Dictionary<String, string>();
        parameters.Add("name", "Samsung");
        // Subscriptions go through the generic onCallSDK entry point with the target named in
        // "method", but the reply still arrives as "payment", so it shares the key with Purchase.
        parameters.Add("method", "onPaymentSubscription");
        parameters.Add("params", paramDic.Encode());
        APIGame.currentActivity.Call("onCallSDK", parameters.Encode());

        int tweenID = -1;

        Action<SDKResult> endHandler = delegate (SDKResult _result)
        {
            if (tweenID != -1)
            {
                superTween.SuperTween.Instance.Remove(tweenID);
            }
            callback(_result);
        };

        IEnumerator ie = WaitActionResult("payment", endHandler);

        Action timeoutHandler = delegate()
        {
            tweenID = -1;

            Game.Mono.StopCoroutine(ie);

            callback(new SDKResult(new SDKError(1, "PurchaseSubscription timeout"), null));
        };
        tweenID = superTween.SuperTween.Instance.DelayCall(5, timeoutHandler);

        Game.Mono.StartCoroutine(ie);

        
    }

    /// <summary>
    /// 检测未领取订单
    /// </summary>
    public override void QueryInventory(Action<SDKResult> callback)
    {
        var parameters = new Dictionary<String, string>();
        parameters.Add("name", "Samsung");
        // Sends no arguments; the reply gives a count of unclaimed purchases followed by each
        // purchase.
        parameters.Add("params", String.Empty);
        APIGame.currentActivity.Call("onCheckInventory", parameters.Encode());
        // Waits with no timeout; the caller receives only the count, while DefaultHandler recalls
        // each purchase itself.
        Game.Mono.StartCoroutine(WaitActionResult("checkInventory", callback));


    }
    /// <summary>
    /// Receives a single purchase id from Recall and passes it as is, not encoded.
    /// </summary>
    private void Consume(string productIds, Action<SDKResult> callback)
    {
        UnityEngine.Debug.Log("Consume:" + productIds);
        var parameters = new Dictionary<String, string>();
        parameters.Add("name", "Samsung");
        parameters.Add("params", productIds);
        APIGame.currentActivity.Call("onConsumeInventory", parameters.Encode());
        Game.Mono.StartCoroutine(WaitActionResult("consume", callback));
    }

    public override void Logout(Action<SDKResult> callback)
    {

    }

    /// <summary>
    /// Confirms a purchase with the game server using its pass-through parameter and purchase id,
    /// then consumes it on the device. The same callback goes to Consume and is also called right
    /// away with the server message, so it can run twice.
    /// </summary>
    private void Recall(SamsungPurchase consumePurchase, Action<SDKResult> callback)
    {
        Log.Debug("Samsung recall:", JSON.Encode(consumePurchase));
        GameService.RecallBySamsung(consumePurchase.mPassThroughParam, consumePurchase.purchaseId, delegate(ServiceResponse response)
                                    {
                                        if (GameUtil.CheckResponse(response))
                                        {
                                            Consume(consumePurchase.purchaseId, callback);

                                            if (callback != null)
                                            {
                                                callback(new SDKResult(null, response.message));
                                            }
                                        }
                                        else if (response.error != null && response.error.errorCode == -1)
                                        {
                                            // Error code -1 schedules the same Recall again
                                            // through Utils.SetTimeout with 2; there is no retry
                                            // limit, so the loop ends only when the server answers
                                            // differently.
                                            Utils.SetTimeout(delegate()
                                                { 
                                                    Recall(consumePurchase, callback); 
                                                }
                                                ,2,true);
                                        }
                                        else
                                        {
                                            if (callback != null)
                                            {
                                                callback(new SDKResult(new SDKError(response.error.errorCode, response.error.errorMessage), null));
                                            }
                                        }
                                    }
        );
    }

    /// <summary>
    /// Polls every frame until DefaultHandler has stored a reply under actionType, then removes
    /// that entry so it is used once. Success becomes an SDKResult with the payload; failure
    /// becomes SDKError code 1 with the stored message.
    /// </summary>
    private IEnumerator WaitActionResult(String actionType, Action<SDKResult> callback)
    {
        yield return new WaitUntil(() => _actionStatus.ContainsKey(actionType));
        Tuple<CheckResult, System.Object> checkData = _actionStatus.SafeGet(actionType);
        _actionStatus.Remove(actionType);
        {
            CheckResult _state = checkData.First;
            if (_state.success)
            {
                callback(new SDKResult(null, checkData.Second));
            }
            else
            {
                callback(new SDKResult(new SDKError(1, checkData.First.message), null));
            }
        }
    }
    /// <summary>
    /// Receives native replies by type. Successes fill _actionStatus and may start follow-up work;
    /// any failure is stored as a FAIL entry under its type so the matching waiter finishes with an
    /// error.
    /// </summary>
    public override void DefaultHandler(TPSDKResult result)
    {
        Log.Debug("DefaultHandler:", result.type);
        if (result.IsOK)
        {
            switch (result.type)
            {
                case "queryInventory":
                    {
                        // message[0] is a JSON object of string to string, decoded straight into
                        // the product list.
                        String priceListJson = result.message.SafeGet(0);
                        Log.Debug("priceListJson:", priceListJson);
                        var productList = new ThirdPartyProductList("samsung");

                        productList.noData = false;
                        productList.productList = JSON.Decode<Dictionary<string, string>>(priceListJson);

                        _actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object) productList);
                        // Once the price list arrives, an inventory check starts so unclaimed
                        // purchases are recovered; its own callback only logs.
                        QueryInventory((SDKResult sdkResult) =>
                            {
                                UnityEngine.Debug.Log("checkInventory result!");
                            }
                        );
                        break;
                    }
                case "checkInventory":
                    {
                        // message[0] is the count N and messages 1..N hold one purchase JSON each;
                        // e.g. ["2", p1, p2] stores 2 for the waiter and recalls p1 and p2.
                        // int.Parse throws if the count is not a number.
                        int purchaseNum = int.Parse(result.message.SafeGet(0));
                        Log.Debug("purchaseNum:", purchaseNum);
                        // Stored before the recalls, so QueryInventory's caller gets the count
                        // without waiting for the server.
                        _actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)purchaseNum);
                        for (int i = 0; i < purchaseNum; ++i)
                        {
                            String purchaseJson = result.message.SafeGet(1 + i);
                            Log.Debug("purchaseJson:", purchaseJson);
                            var consumePurchase = JSON.Decode<SamsungPurchase>(purchaseJson);
                            Recall(consumePurchase, delegate(SDKResult sdkResult)
                                {
                                    UnityEngine.Debug.Log("Consume CHECK_INVENTORY result0!");
                                    if (sdkResult.IsOK)
                                    {
                                        // Each successful recall resyncs the player's crystal
                                        // balance.
                                        GameUtil.SynActorCrystal();
                                    }
                                }
                            );
                           

                        }
                        break;
                    }
                case "consume":
                    {
                        // A consume reply carries no payload; only its completion matters.
                        _actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (System.Object)null);
                        break;
                    }
                case "payment":
                    {
                        String consumePurchaseJson = result.message[0];
                        var consumePurchase = JSON.Decode<SamsungPurchase>(consumePurchaseJson);
                        // Recall starts before the status is stored, so server confirmation and
                        // consumption run on their own while the purchase waiter gets the decoded
                        // purchase.
                        Recall(consumePurchase, delegate(SDKResult sdkResult)
                            {
                                UnityEngine.Debug.Log("Consume result1!");
                            }
                        );
                        _actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (System.Object)consumePurchase);
                        break;
                    }
            }
        }
        else
        {
            
            Log.Warn(string.Format("Error: Google Error: {0} ({1}:{2}).", result.type, result.errorCode, result.message[0]));
            // The failure text comes from message[0], and the same text reaches the caller through
            // WaitActionResult.
            _actionStatus[result.type] = Tuple.Create(CheckResult.FAIL(result.message[0]), (System.Object)null);
        }

    }
}
