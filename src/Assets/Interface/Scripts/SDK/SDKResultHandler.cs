/*
 * Decodes JSON SDK messages into TPSDKResult, routes each one by type to an SDK handler, and keeps
 * resume data until it is read once.
 */
using UnityEngine;

/// <summary>
/// SDK 结果处理器.
/// </summary>
public static class SDKResultHandler
{
	private static string resumeData;

	/// <summary>
	/// SDK 回调.
	/// </summary>
	/// <param name="message"></param>
	public static void Handler(string message)
	{
		TPSDKResult result = JSON.Decode<TPSDKResult>(message);
		Log.Debug("SDKResultHandler:", result.type);
		HandlerReal(result);
	}

	public static void HandlerReal(TPSDKResult _result)
	{
		// LOGIN goes to the game SDK's LoginHandler, and the four account events go to its
		// DefaultHandler. LOG is only written out, and every other type, such as payment or
		// consume, goes to paymentSdk.
		switch (_result.type)
		{
			case TPSDKResult.LOGIN:
				APIGame.sdk.LoginHandler(_result);
				break;
			case TPSDKResult.EXCEPTION:
			case TPSDKResult.LOGOUT:
			case TPSDKResult.ACCOUNT_CHECK:
			case TPSDKResult.RECORDING_VIDEO:
				APIGame.sdk.DefaultHandler(_result);
				break;
			//处理日志上传
			case TPSDKResult.LOG:
				SuperDebug.Log("android:" + _result.message[0]);
				break;
			default:
				APIGame.paymentSdk.DefaultHandler(_result);
				break;
		}
	}

	public static void Resume(string _resumeData)
	{
		resumeData = _resumeData;
		// The redirect runs only after the game has been entered and the hero info element can be
		// clicked; otherwise the data waits for GetResumeData.
		if (MainLoadingView.hasEnterGame && SimulateClick.CanClick(APIGame.viewManager.CanvasFrontGraphicRaycaster, APIGame.viewManager.FrontUICamera, APIGame.viewManager.GetView<MainCityView>()._heroInfo))
		{
			MainLoadingView.ResumeAndRedirect();
		}
	}

	public static string GetResumeData()
	{
		// Clearing on read means a second call returns an empty string until Resume stores new
		// data.
		if (!string.IsNullOrEmpty(resumeData))
		{
			string data = resumeData;
			resumeData = string.Empty;
			return data;
		}
		return string.Empty;
	}
}
