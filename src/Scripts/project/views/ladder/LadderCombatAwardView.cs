/*
 * Shows the reward for a ladder combat win in a dialog that only the claim button can dismiss.
 * Each RefreshData clears the award row and builds one award item from the static card data. It
 * then writes the daily winner reward count into the content text. Claiming calls the base Close
 * directly and raises EVENT_NAME, because this class's own Close override does nothing.
 */
using superFunction;
using UnityEngine;
using UnityEngine.UI;

public class LadderCombatAwardView : MiddleDialog
{
    public const string UI_RES_NAME = "LadderCombatAwardPanel";
    public const string EVENT_NAME = "LadderCombatAwardView_over";

    protected Button _claimBtn;
    protected UIText _carAmountText;
    protected UIText _titleText;
    protected UIText _contentText;
    protected UIText _claimBtnText;
    protected StaticalCard _staticalCard;
    protected IconText _goldAmountText;

    private LadderCombatAwardVO _vo;

    private GameObject _awardLayout;
    private GameObject _awardItem;


    #region override
    public override void Init()
    {
        base.Init();
        InitCompnent();
        InitStaticalLabel();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        _vo = data as LadderCombatAwardVO;
        // Old award items are destroyed first, so refreshing again does not stack copies in the
        // layout.
        TransFormUtil.DestroyChildren(_awardLayout.transform);

        UpdateStaticalCardBox();
        UpdateContentText();
    }

    private void UpdateGoldAmountText()
    {
        // The template was hidden in InitCompnent, so each copy must be turned on.
        GameObject item = Object.Instantiate(_awardItem, _awardLayout.transform);
        item.SetActive(true);

        // The item layout is: texts[0] is the amount, images[0] the background, images[1] the
        // border and images[2] the attack type icon.
        UnityEngine.UI.Text itemAmount = item.GetComponent<UIComponents>().texts[0];
        Image Bg = item.GetComponent<UIComponents>().images[0];
        Image itemBorder = item.GetComponent<UIComponents>().images[1];
        Image attackType = item.GetComponent<UIComponents>().images[2];
        // Gold has no attack type, so that icon is hidden.
        attackType.gameObject.SetActive(false);

        itemAmount.text = "x" + _vo.goldAmount;
        UIUtils.SetSprite(Bg, _vo.goldIcon);
    }

    private void UpdateStaticalCardBox()
    {
        GameObject item = Object.Instantiate(_awardItem, _awardLayout.transform);
        item.SetActive(true);

        UnityEngine.UI.Text itemAmount = item.GetComponent<UIComponents>().texts[0];
        Image Bg = item.GetComponent<UIComponents>().images[0];
        Image itemBorder = item.GetComponent<UIComponents>().images[1];
        Image attackType = item.GetComponent<UIComponents>().images[2];

        // Shown as "x" followed by the count, for example "x3".
        itemAmount.text = "x" + _vo.cardAMount;
        UIUtils.SetSprite(Bg, _vo.staticalCardVo.headerImage);
        UIUtils.SetSprite(itemBorder, _vo.staticalCardVo.borderImage);
        UIUtils.SetSprite(attackType, _vo.staticalCardVo.attackTypeImage);
    }

    private void UpdateContentText()
    {
        // Replaces the unformatted text set in InitStaticalLabel with one that includes the daily
        // winner reward count.
        _contentText.text = APIGame.LOC_TEXT("LADDER_TEXT_25", _vo.dailyWinnerRewardCount);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_claimBtn).onClick = OnClaimClick;
    }

    private void OnClaimClick(GameObject obj)
    {
        // Calls the base Close because this class's Close override is empty.
        base.Close(null);
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, EVENT_NAME);
    }

    /// <summary>
    /// Left empty so that Close calls from other paths, such as a back action routed through Close,
    /// do not dismiss the dialog before the reward is claimed.
    /// </summary>
    public override void Close(GameObject closeBtnGo = null)
    {
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_claimBtn).onClick = null;
    }

    protected void InitCompnent()
    {
        _claimBtn = uiComponents.buttons[0];
        _goldAmountText = uiComponents.texts[0] as IconText;
        _carAmountText = uiComponents.texts[1] as UIText;
        _titleText = uiComponents.texts[2] as UIText;
        _contentText = uiComponents.texts[3] as UIText;
        _claimBtnText = uiComponents.texts[4] as UIText;
        _staticalCard = uiComponents.objs[0].AddComponent<StaticalCard>();
        _staticalCard.Initialize();
        _awardLayout = uiComponents.objs[1];
        _awardItem = uiComponents.objs[2];
        // Kept hidden as a template that is copied for each award.
        _awardItem.SetActive(false);
    }

    protected void InitStaticalLabel()
    {
        _titleText.text = APIGame.LOC_TEXT("LADDER_TEXT_24");
        _contentText.text = APIGame.LOC_TEXT("LADDER_TEXT_25");
        _claimBtnText.text = APIGame.LOC_TEXT("BUTTON_015");
    }
    #endregion


}
