/*
 * Holds purchase and subscription records from several payment channels as plain data. The Google
 * record decodes its raw order JSON whenever it is read and checks it before the order is
 * accepted.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class FacebookPurchase
{
    public string orderId { get; set; }
    public long paymentId { get; set; }
    public string status { get; set; }
}

public class GooglePurchase
{
    public string type { get; set; }
    public string orderId { get; set; }
    public string productId { get; set; }
    public string signature { get; set; }
    public string originalJson { get; set; }

    /// <summary>
    /// Decoded from originalJson again on every access, so repeated reads parse the string each
    /// time.
    /// </summary>
    public GoogleTopupOrder googleTopupOrder { get { return JSON.Decode<GoogleTopupOrder>(originalJson); } }
    public bool IsAvailableOrder()
    {
        var _orderId = googleTopupOrder == null ? string.Empty : googleTopupOrder.orderId;
        // True only for a non-empty order id that starts with "GPA.", on an account the SDK does
        // not report as a test account; for example "GPA.1234" passes and an empty id fails.
        return !string.IsNullOrEmpty(_orderId) && Regex.Match(_orderId, "^GPA\\.").Success && !APIGame.sdk.GetIsTestAccount();
    }
}

public class GoogleTopupOrder
{
    public string orderId { get; set; }
    public string productId { get; set; }
    public string packageName { get; set; }
    public bool autoRenewing { get; set; }
    public long purchaseTime { get; set; }
    public string purchaseToken { get; set; }
}

public class SubscriptionVO
{
    public string orderId;
    public long activeTime;
    public bool autoRenew;
    public string subscriptionId;
    public string token;
}
