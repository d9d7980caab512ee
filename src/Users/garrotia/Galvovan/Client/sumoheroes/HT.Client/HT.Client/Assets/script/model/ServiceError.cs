/// <summary>
/// Error code with optional message. ToString prints "message (code)", or "&lt;NULL&gt; (code)"
/// when the message is null.
/// </summary>
public class ServiceError
{
    public ServiceError()
    {
    }

    public ServiceError(int code, string message = null)
    {
        this.errorCode = code;
        this.errorMessage = message;
    }

    public int errorCode { get; set; }

    public string errorMessage { get; set; }

    public override string ToString()
    {
        if (errorMessage == null)
            return string.Format("<NULL> ({0})", errorCode);
        return string.Format("{0} ({1})", errorMessage, errorCode);
    }

}
