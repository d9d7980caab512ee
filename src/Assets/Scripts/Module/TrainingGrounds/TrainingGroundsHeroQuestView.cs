/*
 * Shows one training site's quest dialog: the site's name, and then either its rewards, a
 * completed mark, or its lock with the open conditions. RefreshData receives the ActorSite and
 * looks up its training info. OnEnter reads that site, so RefreshData has to run before OnEnter.
 * SetInfo first resets every panel and the challenge button, then picks one of three layouts by
 * the site's status. The challenge button closes the dialog and asks the training view model to
 * start combat with the stored training info.
 */
using DG.Tweening.Core.Enums;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TrainingGroundsHeroQuestView : MiddleDialog
{
    public const string UI_RES_NAME = "TrainingGroundsHeroQuestPanel";
    private Button _closeButton;
    private Button _challengeButton;
    private UIText _challengeButtonText;
    private Text _nameText;
    private Text _awardDescribeText;
    private Text _bottomDescribeText;
    private Text _completedText;
    private Text _locketText;
    private IconText _conditionText;
    private GameObject _awardHero;
    private GameObject _completed;
    private GameObject _locked;
    private GameObject _award;
    private GameObject _condition;
    private ActorSite _actorSite;
    private TrainInfoVO _trainInfoVO;
    private List<CheckResult> _checkResultList;
    /// <summary>
    /// Site status copied in OnEnter: above 0 means completed, 0 open, -1 locked. Any other value
    /// shows none of the three panels and leaves the button enabled.
    /// </summary>
    private int _state;
    public override void Init()
    {
        base.Init();
        InitComponent();
        _awardDescribeText.text = APIGame.LOC_TEXT("TRAINING_001");
        _challengeButtonText.text = APIGame.LOC_TEXT("BUTTON_016");
        _bottomDescribeText.text = APIGame.LOC_TEXT("TRAINING_002");
        _completedText.text = APIGame.LOC_TEXT("TRAINING_003");
        _locketText.text = APIGame.LOC_TEXT("TRAINING_004");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _nameText.text = _actorSite.site.name;
        _state = _actorSite.status;
        _checkResultList = _actorSite.site.CheckOpenCondition();
        SetInfo();
    }

    private void InitComponent()
    {
        // Indices follow the prefab's serialized lists, and some slots are not read here.
        _closeButton = uiComponents.buttons[0];
        _challengeButton = uiComponents.buttons[1];
        _challengeButtonText = uiComponents.texts[0] as UIText;
        _nameText = uiComponents.texts[1];
        _awardDescribeText = uiComponents.texts[2];
        _completedText = uiComponents.texts[3];
        _bottomDescribeText = uiComponents.texts[4];
        _locketText = uiComponents.texts[6];
        _conditionText = uiComponents.texts[7] as IconText;
        _awardHero = uiComponents.objs[0];
        _completed = uiComponents.objs[1];
        _locked = uiComponents.objs[3];
        _award = uiComponents.objs[4];
        _condition = uiComponents.objs[5];
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // The cast throws if data is not an ActorSite.
        _actorSite = (ActorSite)data;
        _trainInfoVO = APIGame.viewModelManager.trainingGroundsViewModel.GetTrainInfoVO(_actorSite);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = OnClickCloseButton;
        UIEventTrigger.Get(_challengeButton).onClick = OnClickChallengeButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_challengeButton).onClick = null;
    }

    private void OnClickChallengeButton(GameObject go)
    {
        // Closes first, then hands the stored training info to the view model to start the fight.
        Close();
        APIGame.viewModelManager.trainingGroundsViewModel.StartCombat(_trainInfoVO);
    }

    private void OnClickCloseButton(GameObject go)
    {
        Close();
    }

    private void SetInfo()
    {
        // Every panel is hidden and the button restored to its enabled look first, so a reused
        // dialog never keeps a previous site's layout.
        _award.gameObject.SetActive(false);
        _locked.gameObject.SetActive(false);
        _completed.gameObject.SetActive(false);
        UIUtils.UnGreyImage(_challengeButton.GetComponent<Image>());
        _challengeButton.interactable = true;
        _challengeButtonText.SetStyle(UITextStyleType.WHITE_TEXT_COLOR);
        if (_state > 0)
        {
            _completed.gameObject.SetActive(true);
        }
        else if (_state == 0)
        {
            // With no award list, the award panel stays hidden and nothing else is drawn.
            if (_trainInfoVO.awards == null)
            {
                return;
            }
            _award.gameObject.SetActive(true);
            // Clones from an earlier showing go back to the pool and the template itself is
            // hidden. Each award then gets a pooled clone placed under the template's parent.
            GameObjectPool.ClearObject(_awardHero);
            _awardHero.SetActive(false);
            foreach (Award item in _trainInfoVO.awards)
            {
                GameObject cardObj = GameObjectPool.GetObject(_awardHero).obj;
                cardObj.transform.SetParent(_awardHero.transform.parent);
                cardObj.transform.localScale = Vector3.one;
                AwardHeroCard awardHeroCard = cardObj.GetComponent<AwardHeroCard>();
                // A clone made for the first time gets its AwardHeroCard here; pooled ones already
                // carry it.
                if (awardHeroCard == null)
                {
                    awardHeroCard = cardObj.AddComponent<AwardHeroCard>();
                    awardHeroCard.Initialize();
                }
                StaticalCardVO cardVO = StaticalCardVO.Initialize(item);
                awardHeroCard.gameObject.SetActive(true);
                awardHeroCard.UpdatePrefabBigCard(cardVO);
                // The foreach variable is captured fresh per iteration, so each card's tap shows
                // its own award's target name in a vertical tip.
                UIEventTrigger.Get(awardHeroCard).onClick = delegate (GameObject go)
                    {
                        var data = new TipsManager.TipsData();
                        data.trigger = go;
                        data.direction = TipsDirection.VERTICAL;
                        data.data = item.targetName;
                        APIGame.tipsManager.ShowTips<TipsClickView>(data);
                    };
            }
        }
        else if (_state == -1)
        {
            _locked.gameObject.SetActive(true);
            // A locked site also greys out and disables the challenge button.
            UIUtils.GreyImage(_challengeButton.GetComponent<Image>());
            _challengeButton.interactable = false;
            _challengeButtonText.SetStyle(UITextStyleType.GRAY_TEXT_COLOR_5);
            // The first condition is written into the template text itself, so the list must hold
            // at least one result when the site is locked. Met conditions get a check icon in
            // green, and unmet ones a lock icon in gray.
            CheckResult checkResult = _checkResultList[0];
            if (checkResult.success)
            {
                _conditionText.SetStyle(UITextStyleType.GREEN_TEXT_COLOR_6);
                _conditionText.text = $"<img src=icon_selected_2 scale=0.3 /> <size=23>{_checkResultList[0].message}</size>";
            }
            else
            {
                _conditionText.SetStyle(UITextStyleType.GRAY_TEXT_COLOR_2);
                _conditionText.text = $"<img src=story_page_locked scale=0.5 /> <size=23><color=#00000080>{_checkResultList[0].message}</color></size>";
            }
            // Clones of the condition template from an earlier showing are released first. Each
            // remaining condition, from index 1 on, is then drawn into a pooled copy under the
            // condition container.
            GameObjectPool.ClearObject(_conditionText.gameObject);
            for (int i = 1; i < _checkResultList.Count; i++)
            {
                IconText iconText = GameObjectPool.GetObject(_conditionText.gameObject).obj.GetComponent<IconText>();
                iconText.transform.SetParent(_condition.transform);
                iconText.transform.localScale = Vector3.one;
                CheckResult checkResult2 = _checkResultList[i];
                if (checkResult2.success)
                {
                    iconText.SetStyle(UITextStyleType.GREEN_TEXT_COLOR_6);
                    iconText.text = $"<img src=icon_selected_2 scale=0.3 /> <size=23>{_checkResultList[i].message}</size>";
                }
                else
                {
                    iconText.SetStyle(UITextStyleType.GRAY_TEXT_COLOR_2);
                    iconText.text = $"<img src=story_page_locked scale=0.5 /> <size=23>{_checkResultList[i].message}</size>";
                }
            }
        }
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        // Hides the award template once the dialog has finished closing.
        _awardHero.gameObject.SetActive(false);
    }
}
