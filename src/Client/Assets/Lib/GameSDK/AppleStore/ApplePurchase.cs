/// <summary>
/// A purchase the App Store made, once the server checked its receipt.
/// </summary>
public class ApplePurchase
{
    public string orderId { get; set; }
    public string productId { get; set; }
    public string transactionId { get; set; }
    /// <summary>
    /// True when the App Store reported the purchase from its sandbox test environment.
    /// </summary>
    public bool isSandbox { get; set; }
}
