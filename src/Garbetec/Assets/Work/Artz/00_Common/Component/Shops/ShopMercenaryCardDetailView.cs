/*
 * Dialog that shows one mercenary card offer in detail, with buy-one and buy-N buttons. Init
 * caches the shop view model, finds widgets by index and sets the static label; RefreshData then
 * takes a ShopMercenaryCardVo and redraws the name, count, card, progress bar and buttons.
 * AddListener and RemoveListener attach and detach the click handlers and the view model's
 * OnBuyShopMercenaryCardChanged event in matching pairs. When that event fires, the model is
 * advanced by the bought amount and the count, bar and buttons are redrawn.
 */
using UnityEngine;
using UnityEngine.UI;
using superFunction;

public class ShopMercenaryCardDetailView : MiddleDialog
{
    public const string UI_RES_NAME = "ShopBuyNormalCardPanel";

    private Text _rightBtnTipText;
    private Text _leftBtnTipText;
    
    private Text _totalCostText;
    private Text _costText;
    
    private Text _buyNText;
    private Text _buyOneText;
    
    private Text _nameText;
    
    private Text _cardsLeftLabel;
    private Text _cardNumText;
    
    private Button _closeBtn;
    private UIButton _buyOneBtn;
    private UIButton _buyNBtn;

    private StaticalCard _staticalCard;
    private HeroUpgradeProgressbar _progressbar;
    
    private ShopViewModel _viewModel;
    private ShopMercenaryCardVo _mercenaryCardVo;

    /// <summary>
    /// Keyed by mercenary id; a bought mercenary missing from it starts the summon flow in
    /// OnBuyShopMercenaryCardChanged.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, ActorMercenary> _actorMercenariesBefore;
    
    private int currentAmout;
    
    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.shopViewModel;
        
        InitCompnent();
        InitStaticalLabel();
    }

    /// <summary>
    /// data must be a ShopMercenaryCardVo: the as cast yields null for anything else, and every
    /// update below reads from it.
    /// </summary>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        
        _mercenaryCardVo = data as ShopMercenaryCardVo;
        
        UpdateNameLabel();
        UpdateTotalAmountLabel();
        UpdateCardBox();
        UpdateUpgradeProgressBar();
        UpdateBuyBtns();
    }
    
    private void UpdateCardBox()
    {
        _staticalCard.UpdatePrafab(_mercenaryCardVo.staticalCardVo);
    }

    private void UpdateUpgradeProgressBar()
    {
        _progressbar.UpdatePrafab(_mercenaryCardVo.upgradeVo);
    }

    private void UpdateNameLabel()
    {
        _nameText.text = _mercenaryCardVo.name;
    }

    private void UpdateTotalAmountLabel()
    {
        // Shows "x0" when buying is disabled and the remaining total otherwise; for example,
        // totalAmount 12 gives "x12".
        _cardNumText.text = _mercenaryCardVo.buyEnable ? "x" + _mercenaryCardVo.totalAmount : "x0";
    }
    
    /// <summary>
    /// Redraws both buttons. Each price turns red when CheckGoldAmount says the player cannot
    /// afford it. buyEnable decides whether the labels and prices show or the tip texts do.
    /// </summary>
    public void UpdateBuyBtns()
    {
        _buyOneText.text=APIGame.LOC_TEXT("SHOP_TEXT_17",1);

        _buyNText.text=APIGame.LOC_TEXT("SHOP_TEXT_03",_mercenaryCardVo.totalAmount);

        // enable is used twice, first for the single cost and then for totalCost, so each check
        // colours only its own price.
        bool enable = _viewModel.CheckGoldAmount(_mercenaryCardVo.cost);
        _costText.text = !enable ?  "<color=#FF7777FF>$<1></color><img src=$<2> scale=0.8/>".fmt(_mercenaryCardVo.cost, _mercenaryCardVo.currencyIcon) : "$<1><img src=$<2> scale=0.8/> ".fmt(_mercenaryCardVo.cost, _mercenaryCardVo.currencyIcon);
        
        enable = _viewModel.CheckGoldAmount(_mercenaryCardVo.totalCost);
        _totalCostText.text = !enable ?  "<color=#FF7777FF>$<1></color><img src=$<2> scale=0.8/>".fmt(_mercenaryCardVo.totalCost, _mercenaryCardVo.currencyIcon) : "$<1><img src=$<2> scale=0.8/> ".fmt(_mercenaryCardVo.totalCost, _mercenaryCardVo.currencyIcon);

        // GetComponentInChildren also searches the button object itself, so each of these is the
        // first Image found on or under its button.
        var leftBtnIcon = _buyOneBtn.GetComponentInChildren<Image>();
        var rightBtnIcon = _buyNBtn.GetComponentInChildren<Image>();

        // When buying is disabled, labels and prices are hidden in favour of the tips and both
        // icons are greyed. The enabled branch reverses every step, so refreshing with a buyable
        // model restores the buttons.
        if (_mercenaryCardVo.buyEnable)
        {
            _buyOneText.gameObject.SetActive(true);
            _costText.gameObject.SetActive(true);
            _buyNText.gameObject.SetActive(true);
            _totalCostText.gameObject.SetActive(true);
            _leftBtnTipText.gameObject.SetActive(false);
            _rightBtnTipText.gameObject.SetActive(false);
            
            UIUtils.UnGreyImage(leftBtnIcon);
            UIUtils.UnGreyImage(rightBtnIcon);
        }
        else
        {
            _buyOneText.gameObject.SetActive(false);
            _costText.gameObject.SetActive(false);
            _buyNText.gameObject.SetActive(false);
            _totalCostText.gameObject.SetActive(false);
            _leftBtnTipText.gameObject.SetActive(true);
            _rightBtnTipText.gameObject.SetActive(true);
            
            UIUtils.GreyImage(leftBtnIcon);
            UIUtils.GreyImage(rightBtnIcon);
        }
    }

    /// <summary>
    /// Index layout: texts 0 to 2 are the left label, the count and the name; buttons 0 to 2 are
    /// buy-one, buy-N and close; objs 0 and 1 host the progress bar and the card. Each buy button
    /// has its own UIComponents holding label, price and tip at texts 0 to 2.
    /// </summary>
    private void InitCompnent()
    {
        _cardsLeftLabel = uiComponents.texts[0] as UIText;
        _cardNumText = uiComponents.texts[1] as UIText;
        _nameText = uiComponents.texts[2] as UIText;

        _buyOneBtn = uiComponents.buttons[0] as UIButton;
        _buyNBtn = uiComponents.buttons[1] as UIButton;

        UIComponents icomponents = _buyOneBtn.GetComponent<UIComponents>();

        _buyOneText = icomponents.texts[0] as UIText;
        _costText = icomponents.texts[1]as IconText;
        // The tip texts get their fixed SHOP_TEXT_18 string once here; UpdateBuyBtns only toggles
        // their visibility.
        _leftBtnTipText = icomponents.texts[2];
        _leftBtnTipText.text = APIGame.LOC_TEXT("SHOP_TEXT_18");
        
        (_costText as UIText).SetStyle(UITextStyleType.SHOP_TEXT_18);

        UIComponents icomponents2 = _buyNBtn.GetComponent<UIComponents>();

         _buyNText = icomponents2.texts[0] as UIText;
        _totalCostText = icomponents2.texts[1] as IconText;
        _rightBtnTipText = icomponents2.texts[2];
        _rightBtnTipText.text = APIGame.LOC_TEXT("SHOP_TEXT_18");

        (_totalCostText as UIText).SetStyle(UITextStyleType.SHOP_TEXT_18);
            
        
        _staticalCard = uiComponents.objs[1].AddComponent<StaticalCard>();
        _staticalCard.Initialize();
        
        _progressbar = uiComponents.objs[0].AddComponent<HeroUpgradeProgressbar>();
        _progressbar.Initialize();
        
        _closeBtn = uiComponents.buttons[2] as Button;
    }
    
    private void InitStaticalLabel()
    {
        _cardsLeftLabel.text=APIGame.LOC_TEXT("SHOP_TEXT_02");
    }
    
    private void BuyCard(GameObject go)
    {
    }
    
    private void BuyNCard(GameObject go)
    {
    }

    private void OnBuyShopMercenaryCardChanged(int buyAmount)
    {
        // Membership by id tells a first acquisition apart from an extra copy; only a first
        // acquisition hides this dialog and opens SummonHeroView with the card.
        if (!_actorMercenariesBefore.ContainsKey(_mercenaryCardVo.id))
        {
            Hide();

            // Runs when eventClose is raised on APIGame's game object and brings this dialog back
            // after the summon view.
            SuperFunction.SuperFunctionCallBack0 callback=(_index0)=> {
                Show();
            
                //检查推广
                GameUtil.CheckPromotionBox();
            };
            
            SuperFunction.Instance.AddEventListener(APIGame.Instance().gameObject, "eventClose",callback);
            
            
            
            APIGame.viewManager.ShowView<SummonHeroView>(_mercenaryCardVo.staticalCardVo);
        }
         
        // Runs whether or not the summon view opened, so the dialog is up to date when it shows
        // again.
        _mercenaryCardVo.UpdateMercenaryCardVo(buyAmount);
        UpdateTotalAmountLabel();
        UpdateUpgradeProgressBar();
        UpdateBuyBtns();
    }

    private void OpenMercenaryDetailView(GameObject go)
    {
        // Opens the detail screen by sending the mercenary id to MercenaryDetailModule as a module
        // event.
        APIGame.moduleManager.DispaterEventToModule("MercenaryDetailModule", "MercenaryDetailModule_show", _mercenaryCardVo.id);
    }
    
    /// <summary>
    /// Must be mirrored by RemoveListener; otherwise the += on the view model event adds one more
    /// handler each time listeners are attached.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        
        UIEventTrigger.Get(_closeBtn).onClick = Close;
        
        var evti = UIEventTrigger.Get(_buyOneBtn);
        evti.onClick = BuyCard;
        // Both buy buttons play the common_cost sound on click.
        evti.onClickSound = "common_cost";

        evti = UIEventTrigger.Get(_buyNBtn);
        evti.onClick = BuyNCard;
        evti.onClickSound = "common_cost";

        UIEventTrigger.Get(_staticalCard).onClick = OpenMercenaryDetailView;
        
        _viewModel.OnBuyShopMercenaryCardChanged += OnBuyShopMercenaryCardChanged;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        
        UIEventTrigger.Get(_closeBtn).onClick = null;
        UIEventTrigger.Get(_buyOneBtn).onClick = null;
        UIEventTrigger.Get(_buyNBtn).onClick = null;
        UIEventTrigger.Get(_staticalCard).onClick = null;
        
        _viewModel.OnBuyShopMercenaryCardChanged -= OnBuyShopMercenaryCardChanged;
    }
}
