/*
 * Shows a reward dialog that the caller fills through a TaskRewardViewVO. RefreshData stores the
 * data and sets the title. OnEnterComplete clears the award container and clones one template item
 * per reward, with the reward's type choosing how the item is filled. The claim button is the only
 * way out: Close is overridden to do nothing, and the claim handler calls the base close and then
 * the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TaskRewardView : SmallDialog
{
    /// <summary>
    /// Data passed to RefreshData; rewardList is iterated when the dialog finishes entering, and
    /// callBack is invoked unconditionally after claiming, so both must be non-null.
    /// </summary>
    public class TaskRewardViewVO
    {
        public string title;

        public List<Acquisition> rewardList;

        public Action callBack;
    }

    public const string UI_RES_NAME = "TaskRewardPanel";

    private Button _claimButton;

    private UIText _titleText;

    private UIText _claimText;

    private GameObject _awardGameObject;

    /// <summary>
    /// Template cloned for hero, currency, attribute and task-point rewards; _titleItem is cloned
    /// for title rewards.
    /// </summary>
    private GameObject _rewardItem;

    private GameObject _titleItem;

    private TaskRewardViewVO vo;

    public override void Init()
    {
        base.Init();
        InitComponent();
        _claimText.text = APIGame.LOC_TEXT("TASK_TEXT_002");
    }

    private void InitComponent()
    {
        _claimButton = uiComponents.buttons[0];
        _titleText = uiComponents.texts[0] as UIText;
        UIUtils.SetFixFontSize(_titleText);
        _claimText = uiComponents.texts[1] as UIText;
        _awardGameObject = uiComponents.objs[0];
        _rewardItem = uiComponents.objs[3];
        _titleItem = uiComponents.objs[4];
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // A value that is not a TaskRewardViewVO becomes null here, and the next line then throws.
        vo = data as TaskRewardViewVO;
        _titleText.text = vo.title;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_claimButton).onClick = OnClaimButtonClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_claimButton).onClick = null;
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // Clearing the children first keeps a reopened dialog from stacking items left from the
        // previous reward list.
        TransFormUtil.DestroyChildren(_awardGameObject.transform);
        UpdateView();
    }

    private void UpdateView()
    {
        // The routing works by targetType: 1 goes to hero, 4 to currency, 2 with targetId 6 or 7
        // to title, any other 2 to attribute, and every other type to task point. For example,
        // type 2 with id 7 takes a title item, while type 2 with id 3 takes an attribute item.
        foreach (Acquisition item in vo.rewardList)
        {
            if (item.targetType == 1)
            {
                UpdateHeroAward(item);
            }
            else if (item.targetType == 4)
            {
                UpdateCurrencyAward(item);
            }
            else if (item.targetType == 2)
            {
                if (item.targetId == 7 || item.targetId == 6)
                {
                    UpdateTitle(item);
                }
                else
                {
                    UpdateAttribute(item);
                }
            }
            else
            {
                UpdateTaskPoint(item);
            }
        }
    }

    private void UpdateHeroAward(Acquisition award)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(_rewardItem, _awardGameObject.transform);
        gameObject.SetActive(true);
        Text innerText = gameObject.GetComponent<UIComponents>().texts[0];
        Image armorImage = gameObject.GetComponent<UIComponents>().images[0];
        Image qualityImage = gameObject.GetComponent<UIComponents>().images[1];
        Image attackType = gameObject.GetComponent<UIComponents>().images[2];
        // Hero rewards show a multiplier, for example amount 3 gives "x3".
        innerText.text = "x" + award.amount;
        UIUtils.SetSprite(armorImage, award.resource.icon);
        UIUtils.SetSprite(qualityImage, award.border);
        UIUtils.SetSprite(attackType, award.attackTypeImage);
        // The lambda captures this item's award, so each clone opens a tip with its own
        // targetName.
        UIEventTrigger.Get(gameObject).onClick = delegate (GameObject go)
        {
            TipsManager.TipsData tipsData = new TipsManager.TipsData();
            tipsData.trigger = go;
            tipsData.direction = TipsDirection.VERTICAL;
            tipsData.data = award.targetName;
            APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
        };
    }

    private void UpdateCurrencyAward(Acquisition award)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(_rewardItem, _awardGameObject.transform);
        gameObject.SetActive(true);
        UIText innerText = gameObject.GetComponent<UIComponents>().texts[0] as UIText;
        Image armorImage = gameObject.GetComponent<UIComponents>().images[0];
        Image qualityImage = gameObject.GetComponent<UIComponents>().images[1];
        Image attackType = gameObject.GetComponent<UIComponents>().images[2];
        // Only hero items keep the attack-type image visible; every other reward kind hides it on
        // its clone.
        attackType.gameObject.SetActive(false);
        if (award.targetType == 1)
        {
            innerText.text = "x" + award.amount;
            innerText.StyleType = UITextStyleType.Style_116_01_Add;
        }
        else if (award.targetType == 4)
        {
            // Currency shows a plus sign, and ids 92 and 91 pick specific text styles; any other
            // id keeps the template's style.
            innerText.text = "+" + award.amount;
            if (award.targetId == 92)
            {
                innerText.StyleType = UITextStyleType.Style_79_01_Tab;
            }
            else if (award.targetId == 91)
            {
                innerText.StyleType = UITextStyleType.Style_81_01_Tab;
            }
        }

        UIUtils.SetSprite(armorImage, award.resource.icon);
        UIEventTrigger.Get(gameObject).onClick = delegate (GameObject go)
        {
            TipsManager.TipsData tipsData = new TipsManager.TipsData();
            tipsData.trigger = go;
            tipsData.direction = TipsDirection.VERTICAL;
            tipsData.data = award.targetName;
            APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
        };
    }

    private void UpdateTaskPoint(Acquisition award)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(_rewardItem, _awardGameObject.transform);
        gameObject.SetActive(true);
        UIText innerText = gameObject.GetComponent<UIComponents>().texts[0] as UIText;
        Image armorImage = gameObject.GetComponent<UIComponents>().images[0];
        Image qualityImage = gameObject.GetComponent<UIComponents>().images[1];
        Image attackType = gameObject.GetComponent<UIComponents>().images[2];
        attackType.gameObject.SetActive(false);
        innerText.StyleType = UITextStyleType.Style_116_01_Add;
        innerText.text = "+" + award.amount;
        // Task points always use this fixed sprite name instead of the award's resource icon.
        UIUtils.SetSprite(armorImage, "icon_task_score");
    }

    private void UpdateAttribute(Acquisition award)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(_rewardItem, _awardGameObject.transform);
        gameObject.SetActive(true);
        UIText innerText = gameObject.GetComponent<UIComponents>().texts[0] as UIText;
        Image armorImage = gameObject.GetComponent<UIComponents>().images[0];
        Image qualityImage = gameObject.GetComponent<UIComponents>().images[1];
        Image attackType = gameObject.GetComponent<UIComponents>().images[2];
        attackType.gameObject.SetActive(false);
        innerText.StyleType = UITextStyleType.Style_116_01_Add;
        innerText.text = "+" + award.amount;
        UIUtils.SetSprite(armorImage, award.resource.icon);
    }

    private void UpdateTitle(Acquisition award)
    {
        GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(_titleItem, _awardGameObject.transform);
        gameObject.SetActive(true);
        // The title template carries its icon in images[2], not images[0] as the reward template
        // does.
        Image qualityImage = gameObject.GetComponent<UIComponents>().images[2];
        UIUtils.SetSprite(qualityImage, award.resource.icon);
    }

    /// <summary>
    /// Empty on purpose of the code path: generic close requests are ignored, so the dialog only
    /// closes through the claim button.
    /// </summary>
    public override void Close(GameObject closeBtnGo = null)
    {
    }
    private void OnClaimButtonClick(GameObject obj)
    {
        // The dialog is closed before the callback runs, so the callback acts with the dialog
        // already closing.
        base.Close(null);
        vo.callBack();
    }
}
