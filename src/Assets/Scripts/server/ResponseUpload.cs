/// <summary>
/// Outcome of an upload to the server (GameService.SendErrorCombatReport).
/// </summary>
public class ResponseUpload
{
    public bool result { get; set; }

    public string message { get; set; }
}
