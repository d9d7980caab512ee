using System;

/// <summary>
/// 广告接口: a rewarded-video ad network (AdFactory.Create makes one per GameConfig.Channel.ad).
/// </summary>
public interface IAd
{
    /// <summary>
    /// Starts the ad network and preloads its ads.
    /// </summary>
    void Init();

    /// <summary>
    /// True when an ad is loaded and may be shown now.
    /// </summary>
    bool IsReady();

    /// <summary>
    /// The callback told whether the player earned the reward of the ad shown next.
    /// </summary>
    void SetRewardCallBack(Action<bool> rewardCallBack);

    /// <summary>
    /// Shows the loaded ad.
    /// </summary>
    void Show();
}
