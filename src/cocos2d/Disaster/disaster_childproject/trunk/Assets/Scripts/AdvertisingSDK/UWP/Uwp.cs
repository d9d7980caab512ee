using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represent a single purchase receipt, consumable or durable.
/// </summary>
public class UwpPurchase
{
    /// <summary>
    /// Id of the purchased product in the current location.
    /// </summary>
    public string productId { get; set; }

    /// <summary>
    /// Receipt for the current purchase.
    /// </summary>
    public string receipt { get; set; }

    /// Identifier for the Microsoft Store offer associated with the in-app product.
    public string offerId { get; set; }

    /// <summary>
    /// Identifier for the current transaction in the Microsoft Store.
    /// </summary>
    public string transactionId { get; set; }
}

/// <summary>
/// Every override here is empty, so callbacks passed to Login, Logout, ProductList or Purchase are
/// never called.
/// </summary>
public class Uwp : HTSDK
{
    public Uwp()
    {
    }


    

    public override void Init()
    {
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
    /// Empty body; nothing in this class calls it.
    /// </summary>
    private void GetUnfulfilledConsumables()
    {

    }


    /// <summary>
    /// Empty body; nothing in this class calls it.
    /// </summary>
    private void ReportConsumableFulfillment(string productId, Guid transactionId, string receipt)
    {
     
    }

    public override void Purchase(long orderId, string productId, string productName, string currency, float cost, string data, Action<SDKResult> callback)
    {

    }
}
