using System;

/// <summary>
/// 广告 (Unity Ads): the rewarded video of the Unity channels. This build carries no Unity Ads player, so no
/// ad ever loads: IsReady stays false, and a Show is answered at once as not rewarded.
/// </summary>
public class AdUnity : IAd
{
    private Action<bool> _rewardCallBack;

    public AdUnity()
    {
    }

    public void Init()
    {
        Log.Debug("AdUnity Init: no ad network is reachable, no ad is loaded.");
    }

    public bool IsReady()
    {
        return false;
    }

    public void SetRewardCallBack(Action<bool> rewardCallBack)
    {
        _rewardCallBack = rewardCallBack;
    }

    public void Show()
    {
        Log.Debug("AdUnity Show: no ad is ready.");
        if (_rewardCallBack != null)
        {
            _rewardCallBack(false);
        }
    }
}
