/// <summary>
/// The store plugin's actions; each name is the message sent and the result type it answers with.
/// </summary>
public enum Actions
{
    login,
    queryInventory,
    payment,
    restore,
    consume
}
