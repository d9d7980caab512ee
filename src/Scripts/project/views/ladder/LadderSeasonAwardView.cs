/*
 * The ladder season award panel, built on the shared award view. RefreshData takes an
 * ActorRankingAwardVO and stops if the data is anything else. Otherwise it updates the chest
 * animation, the basic and special award boxes and the end-time text. Opening the info view closes
 * this panel and asks the ladder module to show its rule view with the season chest list.
 */
using UnityEngine;

public class LadderSeasonAwardView : AwardView
{
    public const string UI_RES_NAME = "ArenaAwardPanel";

    private LadderActivatedViewModel _viewModel;

    override public void Init()
    {
        base.Init();
        InitCompnent();
        InitDefaultLabel();
        // The view model is used only by OpenInfoView, so it can be assigned after the components
        // are built.
        _viewModel = APIGame.viewModelManager.ladderActivatedViewModel;
    }

    override public void RefreshData(object data)
    {
        base.RefreshData(data);
        _dailyRankingAwardVo = data as ActorRankingAwardVO;

        if (_dailyRankingAwardVo == null)
            return;
        UpdateChestAnimation();
        UpdateBasicalAwardBox();
        UpdateSpecialAwardBox();
        UpdateEndTimeText();
    }
    private void UpdateEndTimeText()
    {
        // The countdown object is hidden before the text is built.
        _countDownText.gameObject.SetActive(false);
        // The time left is availableTime minus the current server milliseconds. For example,
        // 3,600,000 ms left is formatted as a one-hour countdown.
        string countdownText = string.Format("{0} {1}", APIGame.LOC_TEXT("ARENA_TEXT_16"), TimeUtil.FormatCountdown(_dailyRankingAwardVo.availableTime - TimeUtil.ServerMilliseconds));
        UpdateCountdownText(countdownText);
    }

    protected void PlayChestAnimation()
    {
    }

    override protected void OpenInfoView(GameObject go)
    {
        Close();
        System.Collections.Generic.List<RankingAwardVO> awards = _viewModel.GetSeasonChests();
        Tuple < System.Collections.Generic.List<RankingAwardVO>, string, string, string, int> t;
        // Fields in order: the season chest list, the rules text key, two title text keys and 0.
        t = new Tuple<System.Collections.Generic.List<RankingAwardVO>, string, string, string, int>(awards, "RULES_LADDER_SEASON", "LADDER_TEXT_14", "LADDER_TEXT_15", 0);
        APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_ladderRuleView_show", t);
    }

    override protected void InitDefaultLabel()
    {
        // A placeholder that shows until RefreshData writes the real countdown.
        _countDownText.text = "00:00:00";
    }
}
