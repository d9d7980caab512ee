/*
 * Suggests a crystal pack to buy for a given cost. Show passes the cost as view data. OnEnter asks
 * the actor for an amount via CheckCrystalEnough and picks a pack from the shop view model's list.
 * It then fills the name, count, bonus, coupon and price text from that pack. The buy button
 * closes the dialog and passes the stored pack to BuyCrystal; cancel and close only close the
 * dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondNotEnoughView : SmallDialog
{
    public const string UI_RES_NAME = "DiamondNotEnoughPanel";

    private UIButton _closeButton;
    private UIButton _buyButton;
    private UIButton _cancelButton;
    private UIText _buyButtonText;
    private UIText _titleText;
    private UIText _diamondName;
    private UIText _diamondNum;
    private UIText _cancelText;
    private UIText _costText;
    private UIText _couponText;
    private UIText _bonusText;

    private UnityEngine.UI.Image _diamondImage;
    private UnityEngine.UI.Image _couponImage;

    private GameObject _crystalCoupon;

    private float _costNum;
    private ShopCrystalVO _shopCrystalVO;

    public DiamondNotEnoughView() { }

    public override void Init()
    {
        base.Init();
        this.InitComponents();
    }

    /// <summary>
    /// Widgets are bound by fixed index into UIComponents, so the order of the panel's component
    /// lists must match these indices.
    /// </summary>
    protected virtual void InitComponents()
    {
        this._closeButton = uiComponents.buttons[0] as UIButton;
        this._buyButton = uiComponents.buttons[1] as UIButton;
        this._cancelButton = uiComponents.buttons[2] as UIButton;

        this._buyButtonText = uiComponents.texts[0] as UIText;
        this._titleText = uiComponents.texts[1] as UIText;
        this._diamondName = uiComponents.texts[2] as UIText;
        this._diamondNum = uiComponents.texts[3] as UIText;
        this._cancelText = uiComponents.texts[4] as UIText;
        this._costText = uiComponents.texts[5] as UIText;
        this._couponText = uiComponents.texts[6] as UIText;
        this._bonusText = uiComponents.texts[7] as UIText;
        
        this._diamondImage = uiComponents.images[0];
        this._couponImage = uiComponents.images[1];

        this._crystalCoupon = uiComponents.objs[0];

        this._titleText.text = APIGame.LOC_TEXT("SHOP_TEXT_91");
        this._buyButtonText.text = APIGame.LOC_TEXT_N("BUTTON_011");
        this._cancelText.text = APIGame.LOC_TEXT_N("BUTTON_007");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // data must be a boxed float, as Show supplies; unboxing any other numeric type to float
        // throws.
        this._costNum = (float)data;
        
        var amount = GameData.actor.CheckCrystalEnough(this._costNum);

        List<ShopCrystalVO> shopCrystales = APIGame.viewModelManager.shopViewModel.GetCrystales();

        // With no packs, the dialog stays open showing whatever an earlier OnEnter or the prefab
        // left.
        if (shopCrystales == null || shopCrystales.Count == 0)
        {
            return;
        }
        
        _shopCrystalVO = null;
        // Takes the first pack in list order whose amnout reaches the amount returned above. For
        // example, packs of 60, 300 and 980 with an amount of 200 select 300.
        foreach (var crystalvo in shopCrystales)
        {
            if (crystalvo.amnout >= amount)
            {
                _shopCrystalVO = crystalvo;
                break;
            }
        }

        if (this._shopCrystalVO == null)
        {
            //没找到，购买最贵的那个
            _shopCrystalVO = shopCrystales[shopCrystales.Count - 1];
        }
        _diamondName.text = _shopCrystalVO.name;
        _diamondNum.text = _shopCrystalVO.amnout.ToString();
        // The bonus label is hidden up front, so a bonus from an earlier showing does not stay
        // visible.
        _bonusText.gameObject.SetActive(false);

        // In RalveLiaStyle the plain amount is shown with no bonus. Otherwise, a pack with a bonus
        // shows its reward amount plus a separate "+bonus" label.
        if (GameConfig.Channel.ShopCrystalStyle == ShopStyle.RalveLiaStyle)
        {
            _diamondNum.text = _shopCrystalVO.amnout.ToString();
        }else
        {
            if (_shopCrystalVO.bonus != null)
            {
                _diamondNum.text = _shopCrystalVO.reward.amount.ToString();

                _bonusText.text = "+" + _shopCrystalVO.bonus.amount;
                _bonusText.gameObject.SetActive(true);
            }
            else
            {
                _diamondNum.text = _shopCrystalVO.amnout.ToString();
            }
        }

        UIUtils.SetSprite(_diamondImage, _shopCrystalVO.goodsIcon, () => _diamondImage.SetNativeSize());

        // The coupon row and icon show only for packs with couponEnabled, and are hidden otherwise
        // so an earlier pack's coupon does not persist.
        if (_shopCrystalVO.couponEnabled)
        {
            _crystalCoupon.SetActive(true);
            _couponText.text = _shopCrystalVO.freeAmount.ToString();
            UIUtils.SetSprite(_couponImage, _shopCrystalVO.freeGoodsIcon, null);
            _couponImage.gameObject.SetActive(true);
        }
        else
        {
            _crystalCoupon.SetActive(false);
            _couponImage.gameObject.SetActive(false);
        }

        _costText.text = _shopCrystalVO.displayText;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(this._buyButton).onClick = this.OnOKBtnClick;
        UIEventTrigger.Get(this._cancelButton).onClick = this.OnCancelBtnClick;
        UIEventTrigger.Get(this._closeButton).onClick = base.Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(this._buyButton).onClick = null;
        UIEventTrigger.Get(this._cancelButton).onClick = null;
        UIEventTrigger.Get(this._closeButton).onClick = null;
    }

    /// <summary>
    /// The dialog closes before the purchase request, which uses the pack chosen in OnEnter.
    /// </summary>
    private void OnOKBtnClick(GameObject go)
    {
        base.Close(null);
        APIGame.viewModelManager.shopViewModel.BuyCrystal(_shopCrystalVO);
    }

    private void OnCancelBtnClick(GameObject go)
    {
        base.Close(null);
    }

    /// <summary>
    /// Entry point for callers; the cost is boxed as a float, which is the type OnEnter unboxes.
    /// </summary>
    public static void Show(float costNum)
    {
        APIGame.viewManager.ShowView<DiamondNotEnoughView>(costNum);
    }
}
