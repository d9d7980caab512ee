/// <summary>
/// Shows the weekly ladder reward chest on top of AwardView, with a countdown until the reward
/// becomes available. RefreshData takes an ActorRankingAwardVO, updates the chest and award boxes,
/// and starts a per-second tick. The tick counts _openTime down from availableTime minus server
/// time and stops at zero or on exit. The info button closes this dialog and opens the ladder rule
/// view with the weekly chest list.
/// </summary>
public class LadderWeeklyAwardView : AwardView
{
    public const string UI_RES_NAME = "ArenaAwardPanel";

    private LadderActivatedViewModel _viewModel;
    public override void Init()
    {
        base.Init();
        InitCompnent();
        InitDefaultLabel();
        _viewModel = APIGame.viewModelManager.ladderActivatedViewModel;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _dailyRankingAwardVo = data as ActorRankingAwardVO;
        // Any other data type returns here, so no boxes are refreshed and no countdown is started.
        if (_dailyRankingAwardVo == null) return;
        UpdateChestAnimation();
        UpdateBasicalAwardBox();
        UpdateSpecialAwardBox();
        UpdateOpenTime();
    }

    private void UpdateOpenTime()
    {

        UnityEngine.Debug.Log("server time === > "+TimeUtil.ServerMilliseconds);
        // Remaining milliseconds; for example, an availableTime 5,000 ms after server time gives
        // 5000, which ticks down through 4000 and reaches 0 on the fifth tick.
        _openTime = _dailyRankingAwardVo.availableTime - TimeUtil.ServerMilliseconds;
        TickUtil.TickPerSecond(RefreshOpenTime);
    }

    private void RefreshOpenTime()
    {
        _openTime -= 1000L;
        // Clamped at zero and the tick removed, so an availableTime already in the past shows zero
        // instead of a negative countdown.
        if (_openTime <= 0)
        {
            _openTime = 0;
            TickUtil.StopPerSecondTick(RefreshOpenTime);
        }
        UpdateEndTimeText();
    }

    void UpdateEndTimeText()
    {
        _countDownText.gameObject.SetActive(true);
        var countDownText = string.Format("{0} {1}", APIGame.LOC_TEXT("ARENA_TEXT_16"),TimeUtil.FormatCountdown(_openTime));
        UpdateCountdownText(countDownText);
    }

    protected void PlayChestAnimation()
    {
    }

    protected override void OpenInfoView(UnityEngine.GameObject go)
    {
        Close();
        var weeklyChests = _viewModel.GetWeeklyChests();
        // Packs the weekly chest list, three localization keys and 0 for LadderModule's rule view
        // event.
        var awardInfo =
            new Tuple<System.Collections.Generic.List<RankingAwardVO>, string, string, string,int>(weeklyChests,
                "RULES_LADDER_WEEKLY", "LADDER_TEXT_12", "LADDER_TEXT_13", 0);
        APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderRuleView_show", awardInfo);
    }

    protected override void InitDefaultLabel()
    {
        _countDownText.text = "00:00:00";
    }
    public override void OnExit()
    {
        base.OnExit();
        // Removes the tick on exit so RefreshOpenTime stops updating the countdown text.
        TickUtil.StopPerSecondTick(RefreshOpenTime);
    }

}
