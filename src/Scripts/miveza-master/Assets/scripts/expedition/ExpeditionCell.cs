/*
 * A table row that shows one expedition task and lets the player act on it according to the task's
 * status. Initialize caches the row's widgets from its UIComponents arrays and must run before
 * UpdatePrefab. UpdatePrefab stores the task in taskVo, hides every optional widget, then calls
 * the Update methods for that status. Clicks on the row or its buttons reach the server through
 * EntrustCompleted or EntrustDisMiss, whose replies become DELETE/UPDATE notifications on
 * GameData.actor. While a task is accepted, a per-second tick recomputes dutationTime until it
 * reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionCell : TableViewCell
{
    #region define

    private ExpeditionsView _expeditionsView;
    private UIComponents _uicomponents;

    // button
    private Button _claimButton;
    private Button _reCallButton;


    // UIText
    private Image _itemBg;
    private UIText _entruNameText;
    private UIText _rightTopText;
    private UIText _levelText;
    private UIText _successRateText;
    private UIText _claimText;
    private UIText _reCallText;

    // star
    private GameObject _startConstent;
    private GameObject _star;


    // limit
    private GameObject _limit;
    private UIText _limitText;
    private GameObject _attribute;
    private GameObject _attributeItem;
    private UIText _limitTag;

    // hero
    private GameObject _heros;
    private GameObject _heroItem;

    // reward
    private GameObject _cardAndGold;
    private UIText _cardText;
    private Image _cardImage;
    private GameObject _goldArea;
    private UIText _goldText;
    private Image _goldImage;

    /// <summary>
    /// Style of the top-right status label for each task status; of the two level styles, orange is
    /// used only for completed tasks.
    /// </summary>
    const UITextStyleType COMPLETED_TEXT_STYLE = UITextStyleType.golden;
    const UITextStyleType ENTRUSTING_TEXT_STYLE = UITextStyleType.achievementBlue;
    const UITextStyleType READY_TEXT_STYLE = UITextStyleType.greenBlue;
    const UITextStyleType FAILED_TEXT_STYLE = UITextStyleType.red;
    const UITextStyleType COMPLETED_LEVEL_NEED_STYLE = UITextStyleType.orange;
    const UITextStyleType NORMAL_LEVEL_NEED_STYLE = UITextStyleType.lightBrown;



    public ActorEntrustTaskVO taskVo;
    private int _row;
    #endregion

    /// <summary>
    /// Call once before UpdatePrefab. It caches the widgets, adds the button listeners, and sets
    /// the fixed localized captions; a second call would add the listeners again.
    /// </summary>
    public void Initialize(GameObject go, ExpeditionsView expeditionsView)
    {
        _uicomponents = go.GetComponent<UIComponents>();
        this._expeditionsView = expeditionsView;
        InitComponets();
        UIEventTriggerInScrollRect.Get(this.gameObject).onClick = CellOnClick;
        _claimText.text = APIGame.LOC_TEXT("TASK_TEXT_002");
        _reCallText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_014");
        _limitText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_013");
    }

    /// <summary>
    /// Widgets are read by fixed index from the UIComponents arrays of the row and its child areas,
    /// so the prefab's array order must match these indices.
    /// </summary>
    private void InitComponets()
    {
        _claimButton = _uicomponents.buttons[0];
        _itemBg = _uicomponents.images[0];
        _claimButton.onClick.AddListener(OpenRewardOnClick);
        _reCallButton = _uicomponents.buttons[1];
        _reCallButton.onClick.AddListener(OpenReCallOnClick);

        _entruNameText = _uicomponents.texts[0] as UIText;
        _rightTopText = _uicomponents.texts[1] as UIText;
        _levelText = _uicomponents.texts[2] as UIText;
        _claimText = _uicomponents.texts[3] as UIText;
        _successRateText = _uicomponents.texts[4] as UIText;
        _reCallText = _uicomponents.texts[5] as UIText;
        _startConstent = _uicomponents.objs[4];

        _star = _uicomponents.objs[0];
        // The star and hero templates are moved under the cell and hidden. This keeps them out of
        // the containers that UpdateStart and UpdateHerosList empty with DestroyChildren, while
        // the clones are still made from them.
        _star.transform.SetParent(transform);
        _star.SetActive(false);

        _limit = _uicomponents.objs[1];
        _limitText = _limit.GetComponent<UIComponents>().texts[0] as UIText;
        _attribute = _limit.GetComponent<UIComponents>().objs[0];
        _attributeItem = _limit.GetComponent<UIComponents>().objs[1];
        _attributeItem.SetActive(false);
        _limitTag = _attributeItem.GetComponent<UIComponents>().texts[0] as UIText;

        _heros = _uicomponents.objs[2];
        _heroItem = _heros.GetComponent<UIComponents>().objs[0];
        _heroItem.transform.SetParent(transform);
        _heroItem.SetActive(false);

        _cardAndGold = _uicomponents.objs[3];
        _cardText = _cardAndGold.GetComponent<UIComponents>().texts[0] as UIText;
        _cardImage = _cardAndGold.GetComponent<UIComponents>().images[0];
        _goldArea = _uicomponents.objs[5];
        _goldText = _goldArea.GetComponent<UIComponents>().texts[0] as UIText;
        _goldImage = _goldArea.GetComponent<UIComponents>().images[0];
    }


    private void OpenRewardOnClick()
    {
        EntrustCompleted();
    }

    private void OpenReCallOnClick()
    {
        EntrustDisMiss();
    }

    /// <summary>
    /// A completed or failed row acts like its claim or recall button. An accepted row only shows a
    /// toast. An available row opens the formation screen with this task, unless the view reports
    /// that no new entrust can be accepted.
    /// </summary>
    private void CellOnClick(GameObject obj)
    {
        if (taskVo.status == GameConstant.ENTRUST_TASK_STATUS_COMPLETED)
        {
            EntrustCompleted();
        }
        else if (taskVo.status == GameConstant.ENTRUST_TASK_STATUS_FAILED)
        {
            EntrustDisMiss();
        }
        else if (taskVo.status == GameConstant.ENTRUST_TASK_STATUS_ACCEPTED)
        {
            Toast.Show(APIGame.LOC_TEXT("EXPEDITION_VIEW_016"), 1, UITextStyleType.info);
        }
        else if (taskVo.status == GameConstant.ENTRUST_TASK_STATUS_AVAILABLE)
        {
            if (_expeditionsView.CanAcceptedNewEntrust())
            {
                APIGame.moduleManager.DispaterEventToModule("StoryModule", "ExpeditionFormation_show", taskVo);
            }
            else
            {
                Toast.Show(APIGame.LOC_TEXT("EXPEDITION_VIEW_017"), 1, UITextStyleType.info);
            }
        }

    }

    /// <summary>
    /// Sends the dismiss request for the task's slot, with the HUD shown until the reply arrives.
    /// On success the old task is deleted and the task returned by the server is sent as an update.
    /// Analytics then gets the star count and the level ratio; for example, summed levels of 15
    /// against a totalLevel of 20 give 0.75.
    /// </summary>
    private void EntrustDisMiss() {
        HUDView.Show();
        GameService.DismissEntrustTask(taskVo.slot.ToString(), response => {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                var data = response.message as Result<ActorEntrustTaskVO>;
                var responseData = data.result;
                GameData.actor.Notify("DELETE_EXPEDITION_TASK", taskVo);
                GameData.actor.Notify("UPDATE_EXPEDITION_TASK", responseData);
                APIGame.ddnaManager.SendGameFlow("ENTRUST_FAILD");
                var level = CurrentLevel();
                var result = (double)level / taskVo.task.requirement.totalLevel;
                APIGame.ddnaManager.SendUserAction("expedition", "fail", taskVo.task.star.ToString(), result.ToString());
            }
        });
    }

    /// <summary>
    /// Claims the reward for the task's slot. On success, the follow-up work (reward screen, task
    /// replacement notifications, analytics) is wrapped in action so it can run either at once or
    /// after each new hero has been shown.
    /// </summary>
    private void EntrustCompleted() {
        HUDView.Show();
        GameService.RewardEntrustTask(taskVo.slot.ToString(), response => {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {//返回委托任务接口
                var data = response.message as Result<ActorEntrustTaskVO>;
                var responseData = data.result;
                Action action = () =>
                     {
                         APIGame.moduleManager.DispaterEventToModule("StoryModule", "ExpeditionReward_show", data.changes);
                         GameData.actor.Notify("DELETE_EXPEDITION_TASK", taskVo);
                         GameData.actor.Notify("UPDATE_EXPEDITION_TASK", responseData);
                         APIGame.ddnaManager.SendGameFlow("ENTRUST_AWARD");
                         var level = CurrentLevel();
                         var result = (double)level / taskVo.task.requirement.totalLevel;
                         APIGame.ddnaManager.SendUserAction("expedition", "complete", taskVo.task.star.ToString(), result.ToString());
                     };
                // The first acquisition with targetType 1 whose hero is new hands the list to
                // ShowSummonHero, which runs action at the end of its chain. The method then
                // returns, so the money-acquired event below is sent only when no new hero is
                // shown.
                for (var i = 0; i < data.changes.acquisitions.Count; i++)
                {
                    var acq = data.changes.acquisitions[i];
                    if (acq.targetType == 1 && GameUtil.CheckHeroIsNew(acq.targetId, acq.amount))
                    {
                        ShowSummonHero(data.changes.acquisitions, i, action);
                        return;
                    }
                }
                action();
                List<Acquisition> acquitions = data.changes.acquisitions;
                if (!Utils.IsEmpty(acquitions)) {
                    // Find yields the first entry with targetType 4 and targetId 91, or null when
                    // none matches; the result is passed on as is.
                    Acquisition acq = acquitions.Find(delegate(Acquisition entry) {
                        return entry.targetType == 4
                            && entry.targetId == 91;
                    });
                    GameUtil.SendMoneyAcquiredEvent(acq, "acquire_from_expedition");
                }
            }
            else {
                // On a failed claim, only error code 6195 triggers a REFRESH_EXPEDITION_TASK
                // notification; any other error leaves the row as it is.
                if (response.error.errorCode == 6195)
                {
                    GameData.actor.Notify("REFRESH_EXPEDITION_TASK", null);
                 }
            }
        });
    }
    /// <summary>
    /// Shows new heroes one at a time, starting the scan at _index. Each match opens SummonHeroView
    /// and registers a one-shot eventClose listener that resumes the scan at the next index. Once
    /// no match remains, _dele runs. Example: new heroes at 0 and 2 show 0, then 2 on close, then
    /// on the next close the scan from 3 finds nothing and calls _dele.
    /// </summary>
    private void ShowSummonHero(List<Acquisition> _acqs, int _index, System.Action _dele)
    {
        for (var i = _index; i < _acqs.Count; i++)
        {
            var acq = _acqs[i];
            if (acq.targetType == 1 && GameUtil.CheckHeroIsNew(acq.targetId, acq.amount))
            {
                var vo = StaticalCardVO.Initialize(acq);
                var callback = new superFunction.SuperFunction.SuperFunctionCallBack0((_tmpIndex) =>
                {
                    ShowSummonHero(_acqs, i + 1, _dele);
                });
                superFunction.SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "eventClose", callback);
                APIGame.viewManager.ShowView<SummonHeroView>(vo);
                return;
            }
        }
        _dele();
    }

    /// <summary>
    /// Binds the row to a task. Optional widgets are hidden and any running countdown is stopped
    /// first, so a row reused for another task keeps neither; the branch for the status then turns
    /// on only what that status shows. A status matching none of the four constants gets only the
    /// name, hero slots and stars refreshed.
    /// </summary>
    public void UpdatePrefab(ActorEntrustTaskVO _taskVo)
    {
        taskVo = _taskVo;
        // 更新
        _entruNameText.text = DataHelper.GetEntrustTaskName(taskVo.task.nameSn).name;
        _claimButton.gameObject.SetActive(false);
        _reCallButton.gameObject.SetActive(false);
        _cardAndGold.SetActive(false);
        _goldArea.SetActive(false);
        _limit.gameObject.SetActive(false);
        _successRateText.gameObject.SetActive(false);

        UpdateHerosList();
        UpdateStart();
        TickUtil.StopPerSecondTick(RefreshDurationTime);
        this.dutationTime = 0;
        if (taskVo.status == GameConstant.ENTRUST_TASK_STATUS_COMPLETED)
        {
            UpdateCompleted();
            UpdateReward();
        }
        else if (taskVo.status == GameConstant.ENTRUST_TASK_STATUS_FAILED)
        {
            UpdateFailed(); 
        }
        else if (taskVo.status == GameConstant.ENTRUST_TASK_STATUS_ACCEPTED)
        {
            UpdateAccepted();
            UpdateReward();
        }
        else if (taskVo.status == GameConstant.ENTRUST_TASK_STATUS_AVAILABLE)
        {
            UpdateReward();
            UpdateAvailable();
            UpdateLimitAttribute();
        }
    }

    /// <summary>
    /// A completed row shows the bonus or success text, the claim button, the completed background,
    /// and the summed level against the required total in the orange style.
    /// </summary>
    private void UpdateCompleted()
    {
        _successRateText.gameObject.SetActive(true);
        _successRateText.text = SuccessRateText();
        _claimButton.gameObject.SetActive(true);
        _rightTopText.SetStyle(COMPLETED_TEXT_STYLE);
        _rightTopText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_003");

        // ItemBg
        UIUtils.SetSprite(_itemBg, "expedition_complete");

        // 等级需求
        _levelText.SetStyle(COMPLETED_LEVEL_NEED_STYLE);
        _levelText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_010", CurrentLevel(), taskVo.task.requirement.totalLevel);
    }

    /// <summary>
    /// Same layout as a completed row, but with the recall button, the normal background and the
    /// normal level style.
    /// </summary>
    private void UpdateFailed()
    {
        _successRateText.gameObject.SetActive(true);
        _successRateText.text = SuccessRateText();
        _reCallButton.gameObject.SetActive(true);
        _rightTopText.SetStyle(FAILED_TEXT_STYLE);
        _rightTopText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_004");

        UIUtils.SetSprite(_itemBg, "expedition_cell");

        // 等级需求
        _levelText.SetStyle(NORMAL_LEVEL_NEED_STYLE);
        _levelText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_010", CurrentLevel(), taskVo.task.requirement.totalLevel);
    }

    /// <summary>
    /// Remaining time is acceptTime plus duration minus the server clock. For example, accepted at
    /// 1,000,000 with duration 600,000 and a server time of 1,300,000 leaves 300,000. A negative
    /// result is clamped to 0 before it is formatted.
    /// </summary>
    private void UpdateAccepted()
    {
        this.dutationTime = taskVo.acceptTime + taskVo.task.duration - TimeUtil.ServerMilliseconds;
        _rightTopText.SetStyle(ENTRUSTING_TEXT_STYLE);
        if (dutationTime <= 0)
        {
            dutationTime = 0;
        }
        _rightTopText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_005", TimeUtil.Format(dutationTime, "hh:mm:ss", false));
        // ItemBg
        UIUtils.SetSprite(_itemBg, "expedition_cell");
        // 等级需求
        _levelText.SetStyle(NORMAL_LEVEL_NEED_STYLE);
        _levelText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_010", CurrentLevel(), taskVo.task.requirement.totalLevel);
        _successRateText.gameObject.SetActive(true);
        _successRateText.text = SuccessRateText();

        // 开始倒计时
        AcceptedTaskRunTime();
    }

    /// <summary>
    /// An available row shows the full task duration and only the required total level, with no
    /// current level.
    /// </summary>
    private void UpdateAvailable()
    {
        _rightTopText.SetStyle(READY_TEXT_STYLE);
        _rightTopText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_011", TimeUtil.Format(taskVo.task.duration, "hh:mm:ss", false));
        UIUtils.SetSprite(_itemBg, "expedition_cell");

        // 等级需求
        _levelText.SetStyle(NORMAL_LEVEL_NEED_STYLE);
        _levelText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_012", taskVo.task.requirement.totalLevel);
    }

    /// <summary>
    /// Rebuilds one slot per required mercenary from the hidden template, then fills the slots in
    /// order with each assigned mercenary's icon and border. The assigned count must not exceed
    /// mercenaryAmount, since heroList is indexed by it. Extra slots are hidden only when
    /// mercenaries is non-null; otherwise every slot stays visible unfilled.
    /// </summary>
    private void UpdateHerosList()
    {
        TransFormUtil.DestroyChildren(_heros.transform);
        var heroList = new List<GameObject>();
        for (var i = 1; i <= taskVo.task.requirement.mercenaryAmount; i++)
        {
            var go = UnityEngine.Object.Instantiate(_heroItem, _heros.transform);
            go.SetActive(true);
            heroList.Add(go);
        }

        if (taskVo.mercenaries != null)
        {
            var index = 0;
            foreach (var val in taskVo.mercenaries)
            {
                var mercenary = DataHelper.GetMercenary(val.Key);
                var heroCardVo = HeroCardVO.TransformMercenary2(mercenary);
                var icon = heroList[index].GetComponent<UIComponents>().images[0];
                icon.gameObject.SetActive(true);
                heroCardVo.SetIcon(icon);
                var border = heroList[index].GetComponent<UIComponents>().images[1];
                border.gameObject.SetActive(true);
                UIUtils.SetSprite(border, heroCardVo.borderImage);
                index++;
            }

            for (var i = index; i < heroList.Count; i++)
            {
                heroList[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Recreates one star clone per point of taskVo.task.star; a star value of 0 or less leaves the
    /// container empty.
    /// </summary>
    private void UpdateStart()
    {
        TransFormUtil.DestroyChildren(_startConstent.transform);
        for (var i = 1; i <= taskVo.task.star; i++)
        {
            var go = UnityEngine.Object.Instantiate(_star, _startConstent.transform);
            go.SetActive(true);
        }
    }

    /// <summary>
    /// With tag 0 the limit area stays hidden, as UpdatePrefab left it; any other tag shows the
    /// tag's name in the attribute item.
    /// </summary>
    private void UpdateLimitAttribute()
    {
        if (taskVo.task.requirement.tag == 0)
        {
            return;
        }
        var tag = DataHelper.GetTag(taskVo.task.requirement.tag);
        _limit.gameObject.SetActive(true);
        _attributeItem.gameObject.SetActive(true);
        _limitTag.text = tag.name;
    }

    /// <summary>
    /// The card and money areas are shown only when their entry exists with a nonzero amount. The
    /// money text style is set only for currencyId 91 and 92; any other id keeps the style the text
    /// already had.
    /// </summary>
    private void UpdateReward()
    {
        if (taskVo.task.reward != null && taskVo.task.reward.amount != 0)
        {
            _cardText.text = "x" + taskVo.task.reward.amount;
            UIUtils.SetSprite(_cardImage, "arena_card_" + taskVo.task.reward.rarity);
            _cardAndGold.SetActive(true);
        }

        if (taskVo.task.money != null && taskVo.task.money.amount != 0)
        {
            if (taskVo.task.money.currencyId == 91)
            {
                _goldText.StyleType = UITextStyleType.blueSml;
            }
            else if (taskVo.task.money.currencyId == 92)
            {
                _goldText.StyleType = UITextStyleType.goldenSml;
            }
            _goldText.text = "+" + taskVo.task.money.amount;
            UIUtils.SetSprite(_goldImage, taskVo.task.money.currency.resource.tinyIcon);
            _goldArea.SetActive(true);
        }
    }

    /// <summary>
    /// Sums the int values of taskVo.mercenaries; for example, values 6 and 9 give 15. Returns 0
    /// when there is no task or no mercenaries.
    /// </summary>
    private int CurrentLevel()
    {
        if (taskVo == null || taskVo.mercenaries == null)
        {
            return 0;
        }

        var currentLevel = 0;
        foreach (var val in taskVo.mercenaries)
        {
            currentLevel += val.Value ;
        }
        return currentLevel;
    }

    /// <summary>
    /// probability is the summed level over totalLevel. At 1 or more, the bonus is
    /// floor(probability × amount − amount), computed for the card reward and for money of currency
    /// 91 or 92; for example, 12/10 with a reward of 5 gives floor(6 − 5) = 1. With no bonus text,
    /// the success percentage is shown, capped at 100: 7/10 shows 70.
    /// </summary>
    private String SuccessRateText()
    {
        var text = string.Empty;
        int currentLevel = CurrentLevel();
        var probability = (double)currentLevel / taskVo.task.requirement.totalLevel;
        if (probability >= 1)
        {
            if (taskVo.task.reward != null && taskVo.task.reward.amount != 0)
            {
                var bonus = probability * taskVo.task.reward.amount - taskVo.task.reward.amount;
                var bonusInt = (int)Math.Floor(bonus);
                if (bonusInt != 0)
                {
                    text = APIGame.LOC_TEXT("EXPEDITION_VIEW_007", bonusInt) +"    ";
                }
            }
            if (taskVo.task.money != null && taskVo.task.money.amount != 0)
            {
                var bonus = probability * taskVo.task.money.amount - taskVo.task.money.amount;
                var bonusInt = (int)Math.Floor(bonus);
                if (bonusInt != 0)
                {
                    if (taskVo.task.money.currencyId == 91)
                    {
                        text += APIGame.LOC_TEXT("EXPEDITION_VIEW_008", bonusInt);
                    }
                    else if (taskVo.task.money.currencyId == 92)
                    {
                        text += APIGame.LOC_TEXT("EXPEDITION_VIEW_009", bonusInt);
                    }
                }
            }
        }
        if (String.IsNullOrEmpty(text))
        {
            if (probability > 1)
            {
                probability = 1;
            }
            text = APIGame.LOC_TEXT("EXPEDITION_VIEW_006", Math.Floor(probability * 100));
        }
        return text;
    }

    /// <summary>
    /// The tick is stopped again by UpdatePrefab before each rebind, and by RefreshDurationTime
    /// once time runs out.
    /// </summary>
    void AcceptedTaskRunTime()
    {
        TickUtil.TickPerSecond(RefreshDurationTime);
    }
    #region duration

    /// <summary>
    /// Remaining time of an accepted task; reset to 0 on each rebind.
    /// </summary>
    private long dutationTime = 0;

    /// <summary>
    /// Recomputes from the server clock on every tick instead of decrementing, so late ticks do not
    /// drift. At zero it stops its own tick and raises REFRESH_EXPEDITION_TASK with no payload, and
    /// the label still shows zero.
    /// </summary>
    private void RefreshDurationTime()
    {
        dutationTime = taskVo.acceptTime + taskVo.task.duration - TimeUtil.ServerMilliseconds;
        if (dutationTime <= 0)
        {
            dutationTime = 0;
            TickUtil.StopPerSecondTick(RefreshDurationTime);
            GameData.actor.Notify("REFRESH_EXPEDITION_TASK", null);
        }

        _rightTopText.text = APIGame.LOC_TEXT("EXPEDITION_VIEW_005", TimeUtil.FormatHhmmss(dutationTime));
    }
    #endregion
}
