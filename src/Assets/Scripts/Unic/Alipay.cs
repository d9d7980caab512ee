using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store SDK of Alipay, reached through the native bridge (APIGame.currentActivity) like the other stores:
/// it asks the native side for the product list and for a payment, and waits for the native answer
/// (SDKResultHandler → DefaultHandler). The store notifies the game server of the payment itself, so after
/// a payment the actor's crystals are read again from the server; an unanswered request ends as a failure.
/// </summary>
public class Alipay : HTSDK
{
    // The store's name towards the native side, and the name of its product list.
    protected virtual string SDK_NAME { get { return "Alipay"; } }
    protected virtual string PRODUCT_LIST_NAME { get { return "alipay"; } }
    private const float PRODUCT_LIST_TIMEOUT = 15f;
    private const float PAYMENT_TIMEOUT = 60f;

    private Dictionary<string, Tuple<CheckResult, object>> _actionStatus;

    public override void Init()
    {
        _actionStatus = new Dictionary<string, Tuple<CheckResult, object>>();
    }

    // The store has no account of its own: the game's platform SDK signs the player in.
    public override void Login(Action<SDKResult> callback)
    {
        if (callback != null)
        {
            callback(new SDKResult(new SDKError(1, SDK_NAME + " has no login"), null));
        }
    }

    public override void ProductList(List<string> ids, Action<SDKResult> callback)
    {
        var parameters = new Dictionary<string, string>();
        parameters.Add("name", SDK_NAME);
        parameters.Add("params", JSON.Encode(ids));
        APIGame.currentActivity.Call("onQueryInventory", JSON.Encode(parameters));
        WaitActionResult(TPSDKResult.QUERY_INVENTORY, PRODUCT_LIST_TIMEOUT, callback);
    }

    public override void Purchase(long orderId, string productId, string productName, string currency, float cost, string data, Action<SDKResult> callback)
    {
        var paramDic = new Dictionary<string, string>();
        paramDic.Add("orderId", orderId.ToString());
        paramDic.Add("productId", productId);
        paramDic.Add("productName", productName ?? string.Empty);

        var parameters = new Dictionary<string, string>();
        parameters.Add("name", SDK_NAME);
        parameters.Add("params", JSON.Encode(paramDic));
        APIGame.currentActivity.Call("onPayment", JSON.Encode(parameters));
        WaitActionResult(TPSDKResult.PAYMENT, PAYMENT_TIMEOUT, delegate(SDKResult result)
        {
            if (result.IsOK)
            {
                GameUtil.SynActorCrystal();
            }
            if (callback != null)
            {
                callback(result);
            }
        });
    }

    public override void Logout(Action<SDKResult> callback)
    {
        if (callback != null)
        {
            callback(new SDKResult(null, null));
        }
    }

    public override void DefaultHandler(TPSDKResult result)
    {
        Log.Debug("DefaultHandler:", result.type);
        if (!result.IsOK)
        {
            string message = result.message == null ? null : result.message.SafeGet(0);
            Log.Warn(string.Format("Error: {0} Error: {1} ({2}).", SDK_NAME, result.type, result.errorCode));
            _actionStatus[result.type] = Tuple.Create(CheckResult.FAIL(message), (object)null);
            return;
        }
        switch (result.type)
        {
            case TPSDKResult.QUERY_INVENTORY:
                var productList = new ThirdPartyProductList(PRODUCT_LIST_NAME);
                productList.noData = false;
                productList.productList = JSON.Decode<Dictionary<string, string>>(result.message.SafeGet(0));
                _actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)productList);
                break;
            case TPSDKResult.PAYMENT:
                _actionStatus[result.type] = Tuple.Create(CheckResult.SUCCESS, (object)result.message);
                break;
        }
    }

    // Waits for the native answer of an action; none within the timeout is a failure.
    private void WaitActionResult(string actionType, float timeout, Action<SDKResult> callback)
    {
        _actionStatus.Remove(actionType);
        Game.Mono.StartCoroutine(WaitActionResultReal(actionType, timeout, callback));
    }

    private IEnumerator WaitActionResultReal(string actionType, float timeout, Action<SDKResult> callback)
    {
        float endTime = Time.realtimeSinceStartup + timeout;
        yield return new WaitUntil(() => _actionStatus.ContainsKey(actionType) || Time.realtimeSinceStartup >= endTime);
        Tuple<CheckResult, object> checkData;
        if (!_actionStatus.TryGetValue(actionType, out checkData))
        {
            callback(new SDKResult(new SDKError(1, actionType + " timeout"), null));
            yield break;
        }
        _actionStatus.Remove(actionType);
        if (checkData.First.success)
        {
            callback(new SDKResult(null, checkData.Second));
        }
        else
        {
            callback(new SDKResult(new SDKError(1, checkData.First.message), null));
        }
    }
}
