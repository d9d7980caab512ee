/*
 * Shows story chapter rewards using the AwardView layout. RefreshData expects an object[] whose
 * first item is an ActorRankingAwardVO and whose second item is a string. It stores the VO,
 * updates the chest animation and the basic award box from it, and puts the string into the
 * special box's exclusive text. A null VO ends the refresh before any of these updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryChapterAwardView : AwardView
{
    public const string UI_RES_NAME = "StoryChapterAwardPanel";
    private StoryViewModel _viewModel;

    public override void Init()
    {
        base.Init();
        InitCompnent();
        InitDefaultLabel();

        _viewModel = APIGame.viewModelManager.storyViewModel;
    }

    #region Initialize&Update
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        var objects = data as object[];
        _dailyRankingAwardVo = objects[0] as ActorRankingAwardVO;
        string award = (string)objects[1];
        if (_dailyRankingAwardVo == null) return;

        UpdateChestAnimation();
        UpdateBasicalAwardBox();

        _specialAwardBox._exclusivelyText.text = award;
    }

    protected override void UpdateChestAnimation()
    {
        // The chest plays the animation named by the VO.
        var aniName = _dailyRankingAwardVo.animation;
        _chestAnimation.UpdateAnimation(aniName);
    }
    #endregion
}
