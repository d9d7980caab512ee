/*
 * Grid item for one day of the daily check-in. InitComponent caches the images, title, particle
 * objects and an AwardHeroCard, and routes clicks to callback with the bound VO. UpdatePrafab sets
 * the day number and the VIP or normal background. Then, based on checkInEnable, it sets the
 * selected mark, glow, tint and rarity particle, which SetCardItemColor and SetRare carry out.
 */
using UnityEngine;
using UnityEngine.UI;
using game;
using DG.Tweening;

public class PrizeCheckInCardItem : CustormComponent
{
    public Image _cardGlowImage;
    public Text _titleText;
    public GameObject _awardHeroObj;
    public Image _selectedImage;
    public Image _doubleImage;
    public Image _background;
    public Image _select;

    GameObject blueParticle;
    GameObject purpleParticle;
    GameObject orangeParticle;

    private CheckInDailyVO _vo;
    public System.Action<CheckInDailyVO, GameObject> callback;
    private AwardHeroCard _awardHeroCard;

    private PrizeCheckInCard _card;
    protected override void InitComponent()
    {
        _cardGlowImage =uiComponents.images[0];
        _titleText = uiComponents.texts [0];
        _awardHeroObj = uiComponents.objs[0];
        _selectedImage = uiComponents.images[1];
        _doubleImage = uiComponents.images[2];
        _background = uiComponents.images[3];

        blueParticle = uiComponents.objs[1];
        purpleParticle = uiComponents.objs[2];
        orangeParticle = uiComponents.objs[3];

        // The AwardHeroCard is added only once, so repeated InitComponent calls reuse it, while
        // Initialize still runs every time.
        if(_awardHeroCard == null)
        {
            _awardHeroCard = _awardHeroObj.AddComponent<AwardHeroCard>();
        }
        _awardHeroCard.Initialize();

        UIEventTriggerInScrollRect.Get(this).onClick = openDetail;
    }

    private void openDetail(GameObject go)
    {
        if(callback!=null)
        {
            callback(_vo,go);
        }
    }
    public void RefreshCheckInCardItem()
    {

    }

    public void UpdatePrafab(CheckInDailyVO vo)
    {
        _vo = vo;
        _titleText.text = vo.sn.ToString();
        _awardHeroCard.UpdatePrafab(vo.staticalCardVo);
        // A positive VIP level shows the double badge and the VIP background; otherwise the normal
        // background is used.
        if(vo.vipLevel > 0)
        {
            _doubleImage.gameObject.SetActive(true);
            UIUtils.SetSprite(_background, "prize_checkin_vip_bg");
        }
        else
        {
            _doubleImage.gameObject.SetActive(false);
            UIUtils.SetSprite(_background, "prize_checkin_normal_bg");
        }

        // Values -1 and 0 both draw the card in white, with rarity particles from the CheckIn
        // entry at vo.checkDay, and differ only in the glow. A value of 1 greys the card, shows
        // the selected mark and clears all particles. Any other value leaves the previous state.
        if(vo.checkInEnable == -1)
        {
            _selectedImage.gameObject.SetActive(false);
            _cardGlowImage.gameObject.SetActive(false);
            SetCardItemColor(Color.white, vo.staticalCardVo.cardType, vo.staticalCardVo.id);
            // Indexed by checkDay, so the collection returned by GetCheckIns must hold an entry
            // for that day.
            CheckIn myCheckIn = DataHelper.GetCheckIns()[vo.checkDay];
            SetRare(myCheckIn.rare);
        }
        else if (vo.checkInEnable == 1)
        {
            _selectedImage.gameObject.SetActive(true);
            _cardGlowImage.gameObject.SetActive(false);
            SetCardItemColor(Color.grey, vo.staticalCardVo.cardType, vo.staticalCardVo.id);
            SetRare(0);
        }
        else if (vo.checkInEnable == 0)
        {
            _selectedImage.gameObject.SetActive(false);
            _cardGlowImage.gameObject.SetActive(true);
            SetCardItemColor(Color.white, vo.staticalCardVo.cardType, vo.staticalCardVo.id);
            CheckIn myCheckIn = DataHelper.GetCheckIns()[vo.checkDay];
            SetRare(myCheckIn.rare);
        }

    }

    /// <summary>
    /// Rarity 2, 3 and 4 each show exactly one of the blue, purple or orange particles. Any other
    /// value, including the 0 passed for claimed days, hides all three.
    /// </summary>
    private void SetRare(int _rare)
    {
        if (_rare == 2)
        {
            blueParticle.SetActive(true);
            purpleParticle.SetActive(false);
            orangeParticle.SetActive(false);
        }else if(_rare == 3){
            
            blueParticle.SetActive(false);
            purpleParticle.SetActive(true);
            orangeParticle.SetActive(false);
        }else if (_rare == 4){
            blueParticle.SetActive(false);
            purpleParticle.SetActive(false);
            orangeParticle.SetActive(true);
        }
        else{
            blueParticle.SetActive(false);
            purpleParticle.SetActive(false);
            orangeParticle.SetActive(false);
        }
    }

    /// <summary>
    /// Chooses the amount text style. White cards use CARD_AMOUNT for type 1 and for any type other
    /// than 4; type 4 uses FRAGMENT_WHITE for id 91 or ITEM_MKQ_AMOUNT for id 92. Any non-white
    /// color uses BIGBOX_AMOUNT. The color is then applied to the hero, frame, background and
    /// double images.
    /// </summary>
    private void SetCardItemColor(Color color, int awardType,int awardId)
    {
        if (color == Color.white)
        {
            if (awardType == 1)
            {
                _awardHeroCard.amountText.StyleType = UITextStyleType.CARD_AMOUNT;
            }
            else if (awardType == 4)
            {
                // For type 4 with any other id, the style is left as the previous call set it.
                if (awardId == 91)
                {
                    _awardHeroCard.amountText.StyleType = UITextStyleType.FRAGMENT_WHITE;
                }
                else if (awardId == 92)
                {
                    _awardHeroCard.amountText.StyleType = UITextStyleType.ITEM_MKQ_AMOUNT;
                }
            }
            else
            {
                _awardHeroCard.amountText.StyleType = UITextStyleType.CARD_AMOUNT;
            }
        }
        else
        {
            _awardHeroCard.amountText.StyleType = UITextStyleType.BIGBOX_AMOUNT;
        }
        _awardHeroCard.heroImage.color = color;
        _awardHeroCard.frameImage.color = color;
        _background.color = color;
        _doubleImage.color = color;

    }
}
