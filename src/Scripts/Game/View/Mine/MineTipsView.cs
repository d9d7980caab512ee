/*
 * Tooltip for the mine arena that shows the resource thresholds for moving up and down, plus live
 * countdowns to expiry and to each threshold. RefreshData pulls the dashboard out of the tip data.
 * OnEnter derives the two threshold times from the current resource and its speed, then starts a
 * per-second tick. The tick lowers all three times and rewrites the texts until expiry reaches
 * zero or the tip finishes exiting.
 */
using UnityEngine;
using UnityEngine.UI;

public class MineTipsView : TipsView
{
	public const string UI_RES_NAME = "MineTipsPanel";
	

	private Image _bgImage;
	private UIText text1;
	private UIText text2;
	private UIText text3;
	private UIText text4;
	private UIText text5;
	private UIText text6;
    public ActorSegPvpDashboard dashboard;
	private long _expireLeftTime;
	private long _upgradeLeftTime;
	private long _downGradeLeftTime;

	public override void Init()
	{
		base.Init();
		InitComponent();
		text5.text = APIGame.LOC_TEXT("MINE_ARENA_042");
	}

	void InitComponent()
	{
		_bgImage = uiComponents.images[0];
		text1 = uiComponents.texts[0] as UIText;
		text2 = uiComponents.texts[1] as UIText;
		text3 = uiComponents.texts[2] as UIText;
		text4 = uiComponents.texts[3] as UIText;
		text5 = uiComponents.texts[4] as UIText;
		text6 = uiComponents.texts[5] as UIText;
		// Gives the inherited _rectTransform the background's RectTransform, the same rect whose
		// size GetSize reports.
		_rectTransform = _bgImage.rectTransform;
	}

    /// <summary>
    /// Leaves dashboard unchanged when the tip carries no data; OnEnter reads dashboard without a
    /// check, so a dashboard must have been supplied before entry.
    /// </summary>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        if (_tipsData == null)
            return;
        dashboard = _tipsData.data as ActorSegPvpDashboard;

    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        StopTimeTick();
    }
    
    public override Vector2 GetSize()
    {
        return _bgImage.rectTransform.sizeDelta;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _expireLeftTime = dashboard.actorState.expireLeftTime;
        // Time to reach a limit at the current rate is (limit − resource) / (resourceSpeed / 60) ×
        // 1000; e.g. limit 1000, resource 400, speed 120 gives 600 / 2 × 1000 = 300000, which the
        // tick lowers by 1000 each second. A zero speed yields long.MaxValue instead of dividing
        // by zero.
        _upgradeLeftTime = dashboard.actorState.resourceSpeed != 0 ? (long)((dashboard.upgradeLimit - dashboard.actorState.resource ) / (dashboard.actorState.resourceSpeed / 60f) * 1000) : long.MaxValue;
        _downGradeLeftTime = dashboard.actorState.resourceSpeed != 0 ? (long)((dashboard.downgradeLimit - dashboard.actorState.resource ) / (dashboard.actorState.resourceSpeed / 60f) * 1000) : long.MaxValue;
        RefreshUpgradeTime();
        RefreshDowngradeTime();

        text1.text = APIGame.LOC_TEXT("MINE_ARENA_038", StringUtils.FormatNumberThousands(dashboard.upgradeLimit), dashboard.actorState.mine.resource.icon);
        text3.text = APIGame.LOC_TEXT("MINE_ARENA_039", StringUtils.FormatNumberThousands(dashboard.downgradeLimit), dashboard.actorState.mine.resource.icon);
        text6.text = TimeUtil.FormatHhmmss(_expireLeftTime);
        RefreshUpgradeTime();
        RefreshDowngradeTime();
        // Stopping before starting keeps a repeated OnEnter from running RefreshLastTime twice per
        // second.
        StopTimeTick();
        StartTimeTick();
        Utils.SetTimeout(SetPosition, 0.2f);
    }

    public void StopTimeTick()
    {
        TickUtil.StopPerSecondTick(RefreshLastTime);
    }

    public void StartTimeTick()
    {
        TickUtil.TickPerSecond(RefreshLastTime);
    }

    /// <summary>
    /// Only the expiry time is clamped at zero, and reaching it stops the tick, which freezes all
    /// three countdowns.
    /// </summary>
    void RefreshLastTime()
    {

        _expireLeftTime -= 1000;
        _upgradeLeftTime -= 1000;
        _downGradeLeftTime -= 1000;
        if (_expireLeftTime <= 0)
        {
            _expireLeftTime = 0;
            TickUtil.StopPerSecondTick(RefreshLastTime);
        }
        text6.text = TimeUtil.FormatHhmmss(_expireLeftTime);
        RefreshUpgradeTime();
        RefreshDowngradeTime();
    }

    /// <summary>
    /// resource comes from the dashboard, which this view never changes, so once the limit is
    /// exceeded the fixed text stays. Otherwise the key depends on whether the threshold time
    /// outlasts expiry; the long.MaxValue from zero speed takes the first branch.
    /// </summary>
    void RefreshUpgradeTime()
    {
        if (dashboard.actorState.resource > dashboard.upgradeLimit)
        {
            text2.text = APIGame.LOC_TEXT("MINE_ARENA_043");
        }
        else
        {

            if (_upgradeLeftTime > _expireLeftTime)
            {
                text2.text = APIGame.LOC_TEXT("MINE_ARENA_040", TimeUtil.FormatDdHhmmss(_upgradeLeftTime));
            }
            else
            {
                text2.text = APIGame.LOC_TEXT("MINE_ARENA_041", TimeUtil.FormatDdHhmmss(_upgradeLeftTime));

            }
        }
     
    }

    /// <summary>
    /// Makes the same choice as RefreshUpgradeTime, against downgradeLimit and _downGradeLeftTime.
    /// </summary>
    void RefreshDowngradeTime()
    {
        if (dashboard.actorState.resource > dashboard.downgradeLimit)
        {
            text4.text = APIGame.LOC_TEXT("MINE_ARENA_043");
        } else
        {
            if (_downGradeLeftTime > _expireLeftTime)
            {
                text4.text = APIGame.LOC_TEXT("MINE_ARENA_040", TimeUtil.FormatDdHhmmss(_downGradeLeftTime));
            }
            else
            {
                text4.text = APIGame.LOC_TEXT("MINE_ARENA_041", TimeUtil.FormatDdHhmmss(_downGradeLeftTime));

            }

        }

    }

}
