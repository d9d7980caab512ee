/// <summary>
/// PvP response code and message. GetErrorMessage returns empty for code 0, otherwise the looked-up
/// text plus the code, as "text (12)".
/// </summary>
public class PvpResponseMessageVO : Model
{
    public int code { get; set; }
    public string message { get; set; }

    public string GetErrorMessage()
    {
        var result = string.Empty;
        if (code != 0)
        {
            result = $"{DataHelper.GetErrorMessage(code)} ({code})";
        }

        return result;
    }
}
