/// <summary>
/// Called with the converted answer of a GameService request.
/// </summary>
public delegate void ServiceResponseHandler(ServiceResponse response);
