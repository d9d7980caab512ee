/*
 * Handles WeChat share results that arrive as a numeric string. It shows a toast for success, user
 * cancel and authorization denial, then broadcasts SHARE_FINISH with whether the share succeeded.
 */
using UnityEngine;
using superFunction;

public class WeChatShareCallback : MonoBehaviour {

    /// <summary>
    /// 成功   0
    /// 错误   -1
    /// 用户取消 -2
    /// 发送失败  -3
    /// 认证被否决  -4
    /// 不支持  -5
    /// </summary>
    public enum ErrCode : int
    {
        ERR_OK = 0,                    // 正确返回
        ERR_COMM = -1,                 // 普通错误类型
        ERR_USER_CANCEL = -2,          // 用户点击取消并返回
        ERR_SENT_FAILED = -3,          // 发送失败
        ERR_AUTH_DENIED = -4,          // 授权失败
        ERR_UNSUPPORT = -5,            // 微信不支持
        ERR_BAN = -6,                  //微信禁止分享
    }

    public static string SHARE_FINISH = "SHARE_FINISH";

    public void GetWxRsp(string code)
    {

        // int.Parse throws on a non-numeric code, so neither a toast nor the event follows.
        int result = int.Parse(code);

        // Only 0, -2 and -4 show a toast; every other code still raises the event.
        switch (result)
        {
            case 0:
                Toast.Show(APIGame.LOC_TEXT("COMBAT_SHARE_DONE"), 0.8f, UITextStyleType.CommonText);
                break;
            case -2:
                Toast.Show(APIGame.LOC_TEXT("SHARE_01"), 0.8f, UITextStyleType.CommonText);
                break;
            case -4:
                Toast.Show(APIGame.LOC_TEXT("SHARE_02"), 0.8f, UITextStyleType.CommonText);
                break;
        }

        UnityEngine.Debug.Log("GetWxRsp code " + code);
        // Dispatched on APIGame's game object, carrying true only for code 0.
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, SHARE_FINISH, result == 0);
    }
}
