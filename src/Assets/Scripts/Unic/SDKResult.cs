/*
 * Carry SDK outcomes between the platform wrappers and the game. SDKResult pairs an optional
 * SDKError with an untyped payload, and IsOK depends only on the error being null. LoginResult
 * holds credentials plus a map of extra values.
 */
using UnityEngine;
using System.Collections.Generic;

public class SDKError
{
    public SDKError(int code = 0, string message = null)
    {
        this.code = code;
        this.message = message;
    }
    public int code { get; set; }
    public string message { get; set; }
    public override string ToString()
    {
        // A null message prints as empty; for example, code 1 with no message gives "1:".
        return string.Format("{0}:{1}", code, message ?? string.Empty);
    }
}

public class SDKResult
{
	
	public SDKResult(SDKError error = null,object result = null)
    {
        this.error = error;
        this.result = result;
    }
		
    public SDKError error  { get; set;}
    public object result { get; set;}
    public bool IsOK { get { return error == null; } }
}

public class LoginResult
{
    public LoginResult()
    {
        _additionValues = new System.Collections.Generic.Dictionary<string, string>();
    }
    public string userName { get; set; }
    public string token { get; set; }
    public string userId { get; set; }
    public void AddValue(string key, string val) { _additionValues[key] = val; }
    public string GetValue(string key)
    {
        string v;
        // A missing key yields an empty string, not null, and AddValue overwrites any earlier
        // value for the same key.
        return _additionValues.TryGetValue(key, out v) ? v : string.Empty;
    }
    private readonly Dictionary<string, string> _additionValues;
}

public class SamsungPurchase
{
    public string paymentId { get; set; }
    public string purchaseId { get; set; }
    public string itemId { get; set; }
    public string type { get; set; }
    public string mPassThroughParam { get; set; }
}
