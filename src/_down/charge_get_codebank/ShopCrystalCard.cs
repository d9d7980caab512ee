/*
 * Shop card for a crystal package. InitComponent caches texts, images and the free-bonus box by
 * index and installs a click handler that reports this card and its current ShopCrystalVO.
 * UpdatePrafab fills the card, choosing the amount and bonus display from the channel's shop style
 * and showing the coupon parts only when the offer has a coupon enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopCrystalCard : CustormComponent
{
    private UIText _nameText;
    private UIText _amountText;
    private UIText _freeAmountText;
    private UIText _costText;
    private UIText _bonusText;

    private Image _goodsIcon;

    private Image _freeIcon;
    private GameObject _FreeBox;
    private Image _couponImage;

	private ShopCrystalVO _crystalVo;

    public System.Action<ShopCrystalCard, ShopCrystalVO> OnCrystalCardClick;

    protected override void InitComponent()
    {
        _nameText = uiComponents.texts[0] as UIText;
        _amountText = uiComponents.texts[1] as UIText;
        // Text indices are not in field order: index 2 is the cost and index 3 the free amount.
        _freeAmountText = uiComponents.texts[3] as UIText;
        _costText = uiComponents.texts[2] as UIText;
        _bonusText = uiComponents.texts[4] as UIText;

        _goodsIcon = uiComponents.images[1];

        _freeIcon = uiComponents.images[2];
        _couponImage = uiComponents.images[3];
        _FreeBox = uiComponents.objs[0];

		UIEventTriggerInScrollRect.Get(this).onClick = (go) =>
		{
            if(OnCrystalCardClick != null)
            {
                // The VO passed here is still null if the card is clicked before UpdatePrafab has
                // run.
                OnCrystalCardClick(this, _crystalVo);
            }
		};
    }

    public void UpdatePrafab(ShopCrystalVO crystalVo)
    {
		_crystalVo = crystalVo;
        _nameText.text = crystalVo.name;


        // Hidden first so that it reappears only in the one branch that fills it.
        _bonusText.gameObject.SetActive(false);
        // NORMAL style always shows amnout. Other styles split the offer into a base reward and a
        // "+bonus" label when a bonus exists; for example, reward 100 with bonus 20 shows 100 and
        // +20.
        if (GameConfig.Channel.ShopCrystalStyle == GameConfig.SHOP_CRYSTAL_STYLE.NORMAL)
        {
            _amountText.text = crystalVo.amnout.ToString();
        }
        else
        {
            if (crystalVo.bonus != null)
            {
                _amountText.text = crystalVo.reward.amount.ToString();
                _bonusText.text = "+" + crystalVo.bonus.amount;
                _bonusText.gameObject.SetActive(true);
            }
            else
            {
                _amountText.text = crystalVo.amnout.ToString();
            }
        }

        // Native size is applied in the callback so it follows the sprite that was just set.
        UIUtils.SetSprite(_goodsIcon, crystalVo.goodsIcon, () =>
        {
            _goodsIcon.SetNativeSize();
        });

        // The coupon image and the free box share one switch, so they appear or hide together.
        if (crystalVo.couponEnabled)
        {
            _FreeBox.SetActive(true);
			_freeAmountText.text = crystalVo.freeAmount.ToString();
            UIUtils.SetSprite(_freeIcon, crystalVo.freeGoodsIcon);

			_couponImage.gameObject.SetActive(true);
        }
        else
        {
            _FreeBox.SetActive(false);
			_couponImage.gameObject.SetActive(false);
        }

        _costText.text = crystalVo.displayText;
    }

}
