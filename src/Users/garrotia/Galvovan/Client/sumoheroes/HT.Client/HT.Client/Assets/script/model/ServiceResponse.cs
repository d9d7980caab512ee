/// <summary>
/// Service call outcome: ok flag, error and message. Both checks are false when there is no error,
/// and a network error is code -1.
/// </summary>
public class ServiceResponse
{
    public const int NETWORK_ERROR = -1;

    public bool ok { get; set; }

    public ServiceError error { get; set; }

    public object message { get; set; }

    public bool IsNetWorkError()
    {
        return error != null && error.errorCode == NETWORK_ERROR;
    }

    public bool CheckErrorCode(int code)
    {
        return error != null && error.errorCode == code;
    }
}
