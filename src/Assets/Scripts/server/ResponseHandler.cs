/// <summary>
/// Called with the outcome of an HttpManager.POST.
/// </summary>
public delegate void ResponseHandler(ResponseResult result);
