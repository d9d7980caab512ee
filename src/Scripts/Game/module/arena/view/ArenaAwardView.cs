/*
 * Shows the daily arena ranking award panel. Init sets up the components, the default label and
 * the arena view model. RefreshData takes an ActorRankingAwardVO and updates the chest, the award
 * boxes and the open-time countdown. The countdown runs on a per-second tick, which stops when it
 * reaches zero (refreshing the chest state) or when the view exits.
 */
using UnityEngine;
using UnityEngine.UI;
/**
 * desc：每日竞技排行奖励视图
 */
public class ArenaAwardView : AwardView
{
	public const string UI_RES_NAME = "ArenaAwardPanel";

	ArenaViewModel _viewModel;

	/**
	 * 初始化
	 */
	public ArenaAwardView () : base ()
	{
	}

	/** 
	 *初始化元件 
	 **/
	public override void Init ()
	{
		base.Init ();
		InitCompnent ();
		InitDefaultLabel ();
		_viewModel = APIGame.viewModelManager.arenaViewModel;
	}

	/** 
	 * 数据显示
	 **/
	public override void RefreshData (object data)
	{
		base.RefreshData (data);
		_dailyRankingAwardVo = data as ActorRankingAwardVO;
        // A null or wrongly typed payload stops after the base refresh, so the chest, boxes and
        // countdown are left untouched.
        if (_dailyRankingAwardVo == null)
            return;
		UpdateChestAnimation ();
		UpdateBasicalAwardBox ();
		UpdateSpecialAwardBox ();
		UpdateOpenTime ();
	}

    /**
     * 显示宝箱动态图（如果挑战3次已完成或处于全服第一名，宝箱显示为开启状态，反之显示正常状态）
     */
    protected void UpdateChestBoxStatus()
    {
        ArenaBasicInfoVO arenaVO = _viewModel.GetArenaBasicInfo();
        // For example, three challenges done or rank 1 plays the unlocked chest; two challenges at
        // rank 5 stays idle.
        if (arenaVO.challengeCount >= 3 || arenaVO.ranking == 1)
        {
            _chestAnimation.PlayAnimation(ChestState.unlocked);
        }
        else
        {
            _chestAnimation.PlayAnimation(ChestState.idle);
        }
    }

	public void UpdateOpenTime ()
	{
		 if (_dailyRankingAwardVo.availableTime  > 0){
		 	_openTime =_dailyRankingAwardVo.availableTime ;
		 	TickUtil.TickPerSecond(RefreshCountDownText);
		 }else{
		 	_countDownText.text = APIGame.LOC_TEXT("ARENA_TEXT_16") + " " + "00:00:00";
		 }
	}

	public void RefreshCountDownText ()
	{
		long leftSecond = _openTime - TimeUtil.ServerMilliseconds;
		// Clamped at zero so the text never shows a negative time; the tick stops before the final
		// text update.
		if (leftSecond <= 0) {
			leftSecond = 0;
			TickUtil.StopPerSecondTick (RefreshCountDownText);
            UpdateChestBoxStatus();
		}
		UpdateCountdownText(APIGame.LOC_TEXT("ARENA_TEXT_16") + " " + TimeUtil.Format (leftSecond, "HH:mm:ss"));
	}
		 
	public override void OnExit ()
	{
		 
		base.OnExit ();
		// Stopping the tick here keeps the callback from updating a closed panel.
		TickUtil.StopPerSecondTick (RefreshCountDownText);
	}
    protected override void OpenInfoView(GameObject go)
    {
        Close(null);
        _viewModel.OpenRuleView();
    }
	override protected void InitDefaultLabel(){ 
		((UIText)_countDownText).text = "00:00:00"; 
	}
}
