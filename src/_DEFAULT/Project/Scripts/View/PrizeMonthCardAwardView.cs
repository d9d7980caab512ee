/*
 * Shows a month-card reward dialog in one of three layouts: a not-purchased offer, a countdown for
 * an owned card, or a claim prompt. Init binds widgets by their index in the panel's UIComponents
 * lists, including the nested UIComponents on the two state groups, and sets two fixed captions.
 * RefreshData stores the status integer. OnEnter first hides every state-specific widget and then
 * lets SetInfo switch on that status to turn back on only the widgets of one layout. The close
 * button is wired in AddListener.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeMonthCardAwardView : BigDialog {
    public const string UI_RES_NAME = "PrizeMonthCardAwardPanel";
    Button _close;
    Button _monthCardButton;
    Image _diamondImage;
    Text _buttonText;
    Text _bubbleText;
    Text _claimText;
    Text _diamondNum;

    GameObject _buy;
    Text _multipleText;
    Text _dayNum;
    Text _equalText;
    Text _boardText;
    Text _originalCostText;

    GameObject _buyed;
    Text _hoursLeftText;
    Text _hoursNumText;
    int _status;


    public PrizeMonthCardAwardView()
    {
    }

    public override void Init()
    {
        base.Init();
        InitComponent();
        _claimText.text = "Can be claim today";
        _hoursLeftText.text = "Hours left to open the treasure chest";
    }

    /// <summary>
    /// Indices must match the order in which the prefab lists its widgets; _buy and _buyed are
    /// child groups whose own UIComponents hold their texts, so those indices count from zero
    /// within each group.
    /// </summary>
    void InitComponent()
    {
        _close = uiComponents.buttons[0];
        _monthCardButton = uiComponents.buttons[1];
        _diamondImage = uiComponents.images[0];
        _bubbleText = uiComponents.texts[0];
        _buttonText = uiComponents.texts[1];
        _claimText = uiComponents.texts[2];
        _diamondNum = uiComponents.texts[3];
        _buy = uiComponents.objs[0];
        _multipleText = _buy.GetComponent<UIComponents>().texts[0];
        _dayNum = _buy.GetComponent<UIComponents>().texts[1];
        _equalText = _buy.GetComponent<UIComponents>().texts[2];
        _boardText = _buy.GetComponent<UIComponents>().texts[3];
        _originalCostText = _buy.GetComponent<UIComponents>().texts[4];
        _buyed = uiComponents.objs[1];
        _hoursLeftText = _buyed.GetComponent<UIComponents>().texts[0];
        _hoursNumText = _buyed.GetComponent<UIComponents>().texts[1];
    }

    
    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        _status = (int)data;
        _status = 1;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Hiding first means a dialog that is entered again shows only the layout SetInfo picks,
        // with nothing left over from a previous entry.
        HideComponent();
        SetInfo(_status);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_close).onClick = Close;
    }

    void HideComponent()
    {
        _monthCardButton.gameObject.SetActive(false);
        _claimText.gameObject.SetActive(false);
        _buy.gameObject.SetActive(false);
        _buyed.gameObject.SetActive(false);
        _monthCardButton.gameObject.SetActive(false);
    }

    void SetInfo(int status)
    {
        // Status 1 is the not-purchased offer, 2 the countdown and 3 the claim prompt; any other
        // value leaves hidden everything HideComponent turned off.
        switch (status)
        {
            case 1:
                SetNotPurchased();
                break;
            case 2:
                SetCountDown();
                break;
            case 3:
                SetClaimStatus();
                break;
            default:
                break;
        }
    }

    void SetClaimStatus()
    {
        _claimText.gameObject.SetActive(true);
        _monthCardButton.gameObject.SetActive(true);
        _buttonText.text = "Claim";
        _bubbleText.text = ("your monthly card\n will be expired in\n 30 days").ToString();
        // Each layout moves the diamond image to its own anchored position, here (0, -15), because
        // the visible widgets around it differ from layout to layout.
        _diamondImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -15);
    }

    void SetCountDown()
    {        
        _buyed.gameObject.SetActive(true);        
        _hoursLeftText.gameObject.SetActive(true);
        _hoursNumText.gameObject.SetActive(true);
        _bubbleText.text = ("your monthly card\n will be expired in\n 30 days").ToString();
        _diamondImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 44);
    }

    void SetNotPurchased()
    {
        _monthCardButton.gameObject.SetActive(true);
        _buttonText.text = "Buy Now";
        _bubbleText.text = "Only 1$ a day,\nEvery day can claim";
        _buy.gameObject.SetActive(true);
        _diamondImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(-247, 12);
        _multipleText.text = "X";
        // The rich-text size tags draw the number 30 at size 68 and the word Days at half that
        // size.
        _dayNum.text = "<size=68>30</size><size=34>Days</size>";
        _equalText.text = "=";
        _boardText.text = "<size=34>90%OFF</size><size=84>30$</size>";
        _originalCostText.text = "300$";
    }
}
