/*
 * Modal dialog listing the production entries of one hero. RefreshData takes a HeroDetailVO, asks
 * the heroes view model for that hero's production list, and shows either a placeholder text (null
 * list) or a scroll list. The template item found in the layout shows the first entry, and each
 * further entry is a clone placed in the scroll content and tracked in _productionItems, so OnExit
 * destroys only the clones and the template survives for the next opening. Clicking an entry of
 * type 1 jumps to its story site when the site status is not negative, otherwise a toast is shown;
 * other types open the shop through ProductionGoTo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeroProductionView : MiddleDialog
{
    public const string UI_RES_NAME = "HeroProductionPanel";

    private Button _closeButton;
    private Text _heroName;
    private Text _collectText;
    private Text _tempText;
    private ScrollRect _scrollRect;
    private ProductionItem _productionItem;

    private HeroesViewModel _viewModule;
    private HeroDetailVO _heroDetailVo;
    private List<ProductionVO> _productionData;
    private List<ProductionItem> _productionItems;
    private ProductionGoTo _gotoInstance;

    public HeroProductionView()
    {

    }

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_DIALOG_MIDDLE;
        InitComponent();
        _collectText.text = APIGame.LOC_TEXT("HERO_PRODUCTION_001");
        _tempText.text = APIGame.LOC_TEXT("HERO_PRODUCTION_002");

        _productionItems = new List<ProductionItem>();
        _gotoInstance = new ProductionGoTo();

    }

    private void InitComponent()
    {
        _closeButton = this.uiComponents.buttons[0];
        _heroName = this.uiComponents.texts[0];
        _collectText = this.uiComponents.texts[1];
        _tempText = this.uiComponents.texts[2];
        // The template row lives in the layout and gets its ProductionItem once here;
        // CreateProductionItems reuses it for entry 0.
        _productionItem = this.uiComponents.objs[0].AddComponent<ProductionItem>();
        _productionItem.Initialize();
        _scrollRect = this.uiComponents.scrollRects[0];
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _heroDetailVo = (HeroDetailVO)data;
        _viewModule = APIGame.viewModelManager.heroesViewModel;
        _productionData = _viewModule.GetMercenaryProduction(_heroDetailVo.id);

        // Each refresh starts the list scrolled to the top.
        _scrollRect.verticalNormalizedPosition = 1.0f;

        // Only null selects the placeholder; CreateProductionItems reads element 0, so a non-null
        // list must hold at least one entry.
        if (_productionData == null)
        {
            _tempText.gameObject.SetActive(true);
            _scrollRect.gameObject.SetActive(false);
        }
        else
        {
            _tempText.gameObject.SetActive(false);
            _scrollRect.gameObject.SetActive(true);
            CreateProductionItems();
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Reads the hero stored by RefreshData, so RefreshData has to run before OnEnter.
        _heroName.text = _heroDetailVo.name;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();
        // Only clones are in this list; the template is not, so it is kept and reused on the next
        // RefreshData.
        foreach (var VARIABLE in _productionItems)
        {
            Destroy(VARIABLE.gameObject);
        }

        _productionItems.Clear();

        if (_productionData != null)
        {
            _productionData.Clear();
        }
    }

    private void CreateProductionItems()
    {
        // Example: three entries give the template showing entry 0 and two clones for entries 1
        // and 2.
        _productionItem.RefreshProductionItem(_productionData[0]);
        _productionItem.ClickProductionItem = ClickProductionItem;

        for (int i = 1; i < _productionData.Count; i++)
        {
            // Passing false for worldPositionStays lets each clone take the scroll content's
            // layout space.
            ProductionItem item = GameObject.Instantiate(_productionItem, _scrollRect.content, false);
            item.Initialize();
            item.RefreshProductionItem(_productionData[i]);
            item.ClickProductionItem = ClickProductionItem;
            _productionItems.Add(item);
        }
    }

    private void ClickProductionItem(ProductionVO productionVO)
    {
        if (productionVO.type == 1)
        {
            if (productionVO.siteVO.status >= 0)
            {
                // The dialog closes before the story site module is asked to show.
                Close(null);
                _gotoInstance.GoToStorySite(productionVO.siteVO.siteId);
            }
            else
            {
                Toast.Show(APIGame.LOC_TEXT("SITE_TEXT_09"));
            }
        }
        else
        {
            _gotoInstance.GotoStore();
        }

    }



}

public class ProductionGoTo
{
    public ProductionGoTo()
    {

    }

    public void GoToStorySite(int siteId)
    {
        APIGame.moduleManager.DispaterEventToModule("StoryModule", "StorySiteModule_show", siteId);
    }

    public void GotoStore()
    {
        GameUtil.OpenShop(4, true);
    }
}
