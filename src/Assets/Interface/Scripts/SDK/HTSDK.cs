using System.Collections.Generic;

/// <summary>
/// 第三方遊戲 SDK 接口.
/// </summary>
public abstract class HTSDK
{
	/// <summary>
	/// 登錄
	/// </summary>
	public const int ACTION_LOGIN = 1;

	/// <summary>
	/// 獲取商品信息
	/// </summary>
	public const int ACTION_PRODUCT_LIST = 2;

	/// <summary>
	/// 付款
	/// </summary>
	public const int ACTION_PAYMENT = 3;

	/// <summary>
	/// IAP奖励回调（用于启动补单流程
	/// </summary>
	public System.Action<bool, int, List<string>> eventHandler { get; set; }

	/// <summary>
	/// 初始化
	/// </summary>
	public abstract void Init();

	/// <summary>
	/// 登录SDK
	/// </summary>
	public abstract void Login(System.Action<SDKResult> callback);

	/// <summary>
	/// 登录处理返回结果
	/// </summary>
	public virtual void LoginHandler(TPSDKResult result) { }

	/// <summary>
	/// 获取商品信息
	/// </summary>
	public abstract void ProductList(List<string> ids, System.Action<SDKResult> callback);

	/// <summary>
	/// 付款
	/// </summary>
	/// <remarks>
	/// 关于productId, 参考：https://code.google.com/p/android-in-app-billing/wiki/IabHelper
	/// </remarks>
	/// <param name="orderId">订单编号</param>
	/// <param name="productId">商品ID</param>
	/// <param name="productName">商品名称</param>
	/// <param name="currency">商品价格币种</param>
	/// <param name="cost">商品价格金额</param>
	/// <param name="data">订单扩展数据</param>
	/// <param name="callback"></param>
	public virtual void Purchase(long orderId, string productId, string productName, string currency, float cost, string data, System.Action<SDKResult> callback) { }

	/// <summary>
	/// 付款
	/// </summary>
	/// <remarks>
	/// 关于productId, 参考：https://code.google.com/p/android-in-app-billing/wiki/IabHelper
	/// </remarks>
	/// <param name="orderId"></param>
	/// <param name="productId"></param>
	/// <param name="productName"></param>
	/// <param name="data"></param>
	/// <param name="callback"></param>
	public virtual void PurchaseSubscription(long orderId, string productId, string productName, string data, System.Action<SDKResult> callback) { }

	/// <summary>
	/// 恢复已经获得的商品
	/// </summary>
	public virtual void Restore(System.Action<SDKResult> callback) { }

	/// <summary>
	/// 检查是否有未完成支付的订单
	/// </summary>
	public virtual void QueryInventory(System.Action<SDKResult> callback) { }

	/// <summary>
	/// 登出SDK
	/// </summary>
	public abstract void Logout(System.Action<SDKResult> callback);

	/// <summary>
	/// 处理通用错误
	/// </summary>
	public virtual void DefaultHandler(TPSDKResult result) { }

	/// <summary>
	/// 录屏
	/// </summary>
	/// <param name="callback"></param>
	public virtual void RecordingVideo(System.Action<SDKResult> callback) { }

	/// <summary>
	/// 获取设备的token
	/// </summary>
	public virtual string GetDeviceTokenPlatform()
	{
		// Platforms without a push token get an empty string; the Google Play SDK overrides this
		// and returns "GCM".
		return string.Empty;
	}

	/// <summary>
	/// 获取玩家测试账号
	/// </summary>
	public virtual bool GetIsTestAccount()
	{
		// Defaults to false, so only an SDK that overrides this can report a test account.
		return false;
	}

	/// <summary>
	/// Set the SDK action status
	/// </summary>
	/// <param name="status"></param>
	public virtual void SetExtData(string status)
	{
		// The base version only logs the status; it sends nothing to the native side.
		Log.Debug("SDK Action status ===> ", status);
	}

	/// <summary>
	/// Only Android. Must call when user press on the mobile device's back button.
	/// </summary>
	public virtual void Exit() { }
}
