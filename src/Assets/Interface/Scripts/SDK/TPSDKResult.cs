/*
 * Carries one decoded SDK reply: a type string that selects the handler and the _actionStatus key,
 * an error code, and a list of string fields whose meaning depends on the type.
 */
using System.Collections.Generic;

public class TPSDKResult
{
	public const string INIT = "init";

	public const string LOGIN = "login";

	public const string EXIT = "exit";

	public const string QUERY_INVENTORY = "queryInventory";

	public const string CHECK_INVENTORY = "checkInventory";

	public const string CONSUME = "consume";

	public const string PAYMENT = "payment";

	public const string RESTORE = "restore";

	public const string LOGOUT = "logout";

	/// <summary>
	/// 必接事件,处理全局报错以及一些上报数据
	/// </summary>
	public const string EXCEPTION = "exception";

	/// <summary>
	/// 录屏
	/// </summary>
	public const string RECORDING_VIDEO = "recordingVideo";

	/// <summary>
	/// 帐号检测
	/// </summary>
	public const string ACCOUNT_CHECK = "accountCheck";

	public const string LOG = "log";

	public string type { get; set; }
	public int errorCode { get; set; }
	public List<string> message { get; set; }
	/// <summary>
	/// 结果是否成功
	/// </summary>
	public bool IsOK
	{
		// Both 0 and -1 count as success, so a reply with errorCode -1 takes the success branch of
		// every handler, while a code such as 1003 is a failure.
		get { return errorCode == 0 || errorCode == -1; }
	}

	public override string ToString()
	{
		return string.Format("{0}:{1}", type, errorCode);
	}
}
