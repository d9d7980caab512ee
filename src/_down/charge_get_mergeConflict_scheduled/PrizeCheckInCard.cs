/*
 * Check-in reward card that shows an AwardHeroCard, an item name and a claim button. InitComponent
 * caches components by index, adds and initializes the AwardHeroCard, routes button clicks to
 * callback and sets the button's localized caption. UpdatePrafabFirst binds the VO and styles the
 * button from checkInEnable. UpdatePrafabSecond renders the VIP variant without storing the VO.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeCheckInCard : CustormComponent 
{

    public Image _yellowImage ;
    public Image _selectedImage;
    public UIText _buttonText ;
    public Text _itemInfoText;
    public Text _needText;
    public GameObject _awardHeroObj ;
    public Button _greenButton;
    private AwardHeroCard _awardHeroCard;

    public System.Action<CheckInDailyVO> callback;
    private CheckInDailyVO  _checkInDailyVo;

    protected override void InitComponent()
    {

        _yellowImage = uiComponents.images[1];
        _needText = uiComponents.texts[0];
        _awardHeroObj = uiComponents.objs[0];
        _awardHeroCard = _awardHeroObj.AddComponent<AwardHeroCard>();
        _awardHeroCard.Initialize();
        _itemInfoText = uiComponents.texts[1] ;
        _greenButton = uiComponents.buttons [0];
        _buttonText =uiComponents.texts[2] as UIText;
        _selectedImage = uiComponents.images[0];

        // The click sends the VO stored by UpdatePrafabFirst, so that method must run before the
        // button is used.
        UIEventTrigger.Get(_greenButton).onClick = ChangeStatus;
        uiComponents.texts[2].text = APIGame.LOC_TEXT("BUTTON_015");
    }

    public void UpdatePrafabFirst(CheckInDailyVO vo)
    {
        _checkInDailyVo = vo;
        _awardHeroCard.UpdatePrefabBigCard(vo.staticalCardVo);
        _itemInfoText.text = vo.staticalCardVo.name;
        // A value of 0 leaves the button enabled and un-greyed. 1 greys and disables it and shows
        // the selected mark. -1 greys and disables it without the mark. Any other value changes
        // nothing.
        switch(vo.checkInEnable)
        {
            case 0:
                _greenButton.interactable = true;
                UIUtils.UnGreyImage(_greenButton.GetComponent<Image>());
                _buttonText.StyleType = UITextStyleType.BUTTON_29;
                _selectedImage.gameObject.SetActive(false);
                break;
            case 1:
                UIUtils.GreyImage(_greenButton.GetComponent<Image>());
                _greenButton.interactable = false;
                _buttonText.SetStyle(UITextStyleType.DESC_31);
                _selectedImage.gameObject.SetActive(true);
                break;
            case -1:
                UIUtils.GreyImage(_greenButton.GetComponent<Image>());
                _greenButton.interactable = false;
                _buttonText.SetStyle(UITextStyleType.DESC_31);
                _selectedImage.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    public void UpdatePrafabSecond(CheckInDailyVO vo)
    {
        _awardHeroCard.UpdatePrefabBigCard(vo.staticalCardVo);
        _itemInfoText.text = vo.staticalCardVo.name;
        // The yellow image appears only for a positive VIP level, but the need text is set for
        // every level; for example, vipLevel 3 gives "Need VIP 3".
        if(vo.vipLevel >0)
        {
            _yellowImage.gameObject.SetActive(true);
        }
        else
        {
            _yellowImage.gameObject.SetActive(false);
        }
        _needText.text ="Need VIP " + vo.vipLevel;
    }

    private void ChangeStatus(GameObject go)
    {
        callback(_checkInDailyVo);
    }

    
}
