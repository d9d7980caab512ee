/*
 * One reward marker on a ladder score track. It shows the score threshold, the task's first award
 * as a chest, card or gold, and a button sprite for the task's status. Init must be called after
 * the component is added: it binds widgets by index, wires the click, and returns the component so
 * the caller can store it in one step. RefreshUI fills the marker and ends by showing it. HideUI
 * toggles only the inner root, so the GameObject stays active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 天梯位奖励
/// </summary>

public class LadderScoreAward : MonoBehaviour
{
    /// <summary>
    /// Award targetType values handled by RefreshUI; any other type leaves all three award roots as
    /// they were.
    /// </summary>
    private const int AwardTypeCard = 1;
    private const int AwardTypeGold = 4;
    private const int AwardTypeItem = 8;

    private UIButton     _btn;
    private GameObject   _rootGoldObj;
    private GameObject   _rootCardObj;
    private GameObject   _rootBoxObj;

    private GameObject   _rootHideObj;
    private Image        _imgGoldIcon;
    private Image        _imgTagIcon;
    private Image        _monsterCardImg;
    private Image        _frameCardImg;
    private Image        _lineImg;
    private Image        _imgChestIcon;
    private UIText       _amoundGoldText;
    private UIText       _amoundCardText;
    private UIText       _scoreText;
    private Task         _taskVo;
    private string       _taskStatus;

    public LadderScoreAward Init(Action<Task, LadderScoreAward> callback)
    {
        UIComponents ui = this.gameObject.GetComponent<UIComponents>();
        this._btn           = ui.buttons[0] as UIButton;
        this._rootGoldObj   = ui.objs[0];
        this._rootCardObj   = ui.objs[1];
        this._rootBoxObj    = ui.objs[2];
        this._rootHideObj   = ui.objs[3];
        this._scoreText     = ui.texts[0] as UIText;
        this._lineImg       = ui.images[0];
        this._imgTagIcon    = ui.images[1];

        this._imgChestIcon = ui.images[2];
        UIComponents goldUi = _rootGoldObj.GetComponent<UIComponents>();
        this._imgGoldIcon   = goldUi.images[0];
        this._amoundGoldText = goldUi.texts[0] as UIText;
        
        UIComponents cardUi = _rootCardObj.GetComponent<UIComponents>();
        this._monsterCardImg           = cardUi.images[0];
        this._frameCardImg             = cardUi.images[1];
        this._amoundCardText = cardUi.texts[0] as UIText;

        UIEventTriggerInScrollRect.Get(_btn).onClick = (GameObject go) =>
        {
            // A click is passed on only while the task's status is COMPLETED, meaning finished but
            // not yet claimed.
            if (callback != null && GameData.actor.GetActorTaskStatus(_taskVo.id) == GameConstant.TASK_STATUS_COMPLETED)
            {
                callback(this._taskVo, this);
            }
        };
        this.gameObject.SetActive(true);
        return this;
    }

    public void RefreshUI(Task vo,string imgName = null)
    {
        this._taskVo = vo;

        this._scoreText.text = vo.progressRequirement.ToString();
        // A task with no awards logs and returns before the status sprite and line image are set
        // and before the marker is shown, so it stays hidden.
        if (vo.awards == null || vo.awards.Count == 0)
        {
            Log.Debug($"天梯一次性积分奖励为空, taskId {vo.id}");
            return;
        }

        Award award = vo.awards[0];
        if (award.targetType == AwardTypeItem)
        {
            //宝箱物品 显示
            UIUtils.SetSprite(_imgChestIcon, award.resource.icon);

            this._rootBoxObj.SetActive(true);
            this._rootCardObj.SetActive(false);
            this._rootGoldObj.SetActive(false);
        }
        else if (award.targetType == AwardTypeCard)
        {
            //卡牌
            _rootBoxObj.SetActive(false);
            _rootCardObj.SetActive(true);
            _rootGoldObj.SetActive(false);
            UIUtils.SetSprite(_monsterCardImg, award.resource.icon);
            UIUtils.SetSprite(_frameCardImg, award.border);
            this._amoundCardText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_020",award.amount);
        }
        else if (award.targetType == AwardTypeGold)
        {
            _rootBoxObj.SetActive(false);
            _rootCardObj.SetActive(false);
            _rootGoldObj.SetActive(true);
            UIUtils.SetSprite(_imgGoldIcon, award.resource.tinyIcon);
            this._amoundGoldText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_020",award.amount);
        }

        // Button sprite by status: accepted gives ladder_01, claimable gives ladder_02, claimed or
        // absent gives ladder_08; any other status keeps the previous sprite.
        int taskStatus = GameData.actor.GetActorTaskStatusFromAll(vo.id);
        if (taskStatus == GameConstant.TASK_STATUS_ACCEPT)
        {
            UIUtils.SetSprite(this._btn.GetComponent<Image>(), "ladder_01");
        }
        else if (taskStatus == GameConstant.TASK_STATUS_COMPLETED)
        {
            UIUtils.SetSprite(this._btn.GetComponent<Image>(), "ladder_02");

        }
        else if (taskStatus == GameConstant.TASK_STATUS_AWARDED || taskStatus == GameConstant.TASK_STATUS_NONE)
        {
            UIUtils.SetSprite(this._btn.GetComponent<Image>(), "ladder_08");
        }


        // The tag icon shows only for claimed or absent tasks.
        this._imgTagIcon.gameObject.SetActive(taskStatus == GameConstant.TASK_STATUS_AWARDED || taskStatus == GameConstant.TASK_STATUS_NONE);

        // imgName is the line image the track chose for this marker's threshold.
        UIUtils.SetSprite(this._lineImg, imgName);

        HideUI(false);
    }

    /// <summary>
    /// Hides by default; RefreshUI calls it with false to show the marker.
    /// </summary>
    public  void HideUI(bool hide = true)
    {
        this._rootHideObj.SetActive(!hide);
    }
        

}
