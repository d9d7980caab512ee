/// <summary>
/// Numbers of the server protocol.
/// </summary>
public static class ProtocolConstants
{
    /// <summary>
    /// Award/acquisition targetType of a currency.
    /// </summary>
    public const int RESOURCE_TYPE_CURRENCY = 4;
}
