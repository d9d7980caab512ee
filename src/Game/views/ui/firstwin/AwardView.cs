/*
 * Base dialog for award panels. InitCompnent binds the buttons, texts and hero object from
 * UIComponents, then adds and initializes the chest box, general award box, special award box and
 * chest animation components. The Update methods are virtual hooks that push _dailyRankingAwardVo
 * into those components, so that value must be set before they run. The close button closes the
 * dialog, and the info button calls OpenInfoView, which does nothing here.
 */
using UnityEngine;
using UnityEngine.UI;
using game.views.customComponent;

public class AwardView : MiddleDialog
{
    protected Button _infoBtn;
    protected Button _closeBtn;
    protected UIText _countDownText;
    protected UIText _uncompletedDescribeText;
    protected GameObject _generalCHestItem;
    protected GameObject _heroGameObject;
    protected ArenaChestBox _chestBox;
    protected long _openTime;
    protected GeneralAwardBox _generalAwardBox;
    protected SpecialAwardBox _specialAwardBox;
    protected ChestAnimation _chestAnimation;
    /// <summary>
    /// Source of both award boxes' data, read by UpdateBasicalAwardBox and UpdateSpecialAwardBox.
    /// </summary>
    protected ActorRankingAwardVO _dailyRankingAwardVo;

    public AwardView()
    {
    }

    protected virtual void UpdateBasicalAwardBox()
    {
        _generalAwardBox.UpdatePrafab(_dailyRankingAwardVo.awardVo);
    }

    protected virtual void UpdateSpecialAwardBox()
    {
        _specialAwardBox.UpdatePrafab(_dailyRankingAwardVo.specialCardVo);
        _specialAwardBox._exclusivelyText.StyleType = UITextStyleType.PlayerReportInfo;
    }


    protected virtual void UpdateChestAnimation()
    {
        string animation = "chest";
        _chestAnimation.UpdateAnimation(animation, null);
    }

    protected virtual void UpdateCountdownText(string text)
    {
        _countDownText.text = text;
    }

    /// <summary>
    /// The buttons come from InitCompnent, so it has to run before listeners are added.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeBtn).onClick = new UIEventTrigger.VoidDelegate(Close);
        UIEventTrigger.Get(_infoBtn).onClick = new UIEventTrigger.VoidDelegate(OpenInfoView);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_infoBtn).onClick = null;
    }

    protected virtual void OpenInfoView(GameObject go)
    {
    }

    protected virtual void InitDefaultLabel()
    {
    }

    /// <summary>
    /// Each component is added to its object and initialized straight away, before any Update
    /// method can use it.
    /// </summary>
    public void InitCompnent()
    {
        this._infoBtn = uiComponents.buttons[0];
        _closeBtn = uiComponents.buttons[1];
        _uncompletedDescribeText = uiComponents.texts[0] as UIText;
        _countDownText = uiComponents.texts[1] as UIText;
        _heroGameObject = uiComponents.objs[0];
        _chestBox = uiComponents.objs[1].AddComponent<ArenaChestBox>();
        this._chestBox.Initialize();
        _generalAwardBox = uiComponents.objs[2].AddComponent<GeneralAwardBox>();
        this._generalAwardBox.Initialize();
        _specialAwardBox = uiComponents.objs[3].AddComponent<SpecialAwardBox>();
        this._specialAwardBox.Initialize();
        _chestAnimation = uiComponents.objs[4].AddComponent<ChestAnimation>();
        this._chestAnimation.Initialize();
    }
}
