/*
 * Base component for a ladder award entry with a kill counter, chest animation, countdown and
 * open/locked boxes. InitComponent caches texts and objects by index, finds the countdown text as
 * the second child of the countdown box, attaches and initializes a ChestAnimation, then calls the
 * overridable UpdateKillLabel. Most update methods are empty virtual hooks for subclasses.
 * UpdateAward plays the chest animation named by the current _ladderAwardVo.
 */
using UnityEngine;
using UnityEngine.UI;

public class LadderAwardGroup : CustormComponent
{
    protected UIText _killedAmountText;
    protected UIText _killLabel;

	protected Camera rtCamera;
    protected ChestAnimationController _chestAC = null;

    protected LadderAwardVO _ladderAwardVo;
    protected string _chestName;
    protected int _combatMaxAmount;

    protected ChestAnimation _chestAnimation;

    protected UIText _countDownText;

    protected GameObject _boxLight;

    protected long _countDownNum;

    public System.Action countDownCallback;

    protected GameObject _openEnableBox;
    protected GameObject _openDisableBox;
    protected GameObject _countDownBox;

    protected override void InitComponent()
    {
        _killedAmountText = uiComponents.texts[0] as UIText;
        _killLabel = uiComponents.texts[1] as UIText;
        _openEnableBox = uiComponents.objs[1];
        _openDisableBox = uiComponents.objs[2];
        _countDownBox = uiComponents.objs[3];
        _boxLight = uiComponents.objs[5];
        // Depends on the prefab layout: the countdown box's child at index 1 must carry a UIText.
        _countDownText = _countDownBox.transform.GetChild(1).gameObject.GetComponent<UIText>();

        // The ChestAnimation is added to objs[0] at runtime and initialized before any UpdateAward
        // call uses it.
        _chestAnimation = uiComponents.objs[0].AddComponent<ChestAnimation>();
        _chestAnimation.Initialize();

        // Runs last so that subclass overrides see every cached reference.
        UpdateKillLabel();
    }

    protected void AddKillTips()
    {
        // The kill tag is the third child of the locked box, and the tips handler captures it as
        // the tip's trigger.
        GameObject killTag = _openDisableBox.transform.GetChild(2).GetComponent<Image>().gameObject;
        UIEventTrigger.Get(killTag).onTips = (go) =>
        {
            TipsManager.TipsData tipsData = new TipsManager.TipsData();
            tipsData.trigger = killTag;
            tipsData.direction = TipsDirection.HORIZONTAL;
            tipsData.data = "dddddddddddddd";
            APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
        };
    }

    public virtual void UpdatePrafab(LadderAwardVO ladderAwardVo)
    {

    }

	protected virtual void UpdateKillLabel()
	{

	}

    protected virtual void UpdatePointText(string text)
    {
        _killedAmountText.text = text;
    }
 
    protected virtual void UpdatePointTextStyle(UITextStyleType style)
    {
        _killedAmountText.StyleType = style;
    }

    protected virtual void UpdateChestStatus()
    {
        
    }

    public virtual void RemoveCountDown()
    {
		
    }

    /// <summary>
    /// A subclass must set _ladderAwardVo before this runs; the callback is passed through to
    /// UpdateAnimation.
    /// </summary>
    protected virtual void UpdateAward(System.Action onAnimationCreatedCallback)
    {
        _chestAnimation.UpdateAnimation(_ladderAwardVo.chestAnimationName, onAnimationCreatedCallback);
    }
}
