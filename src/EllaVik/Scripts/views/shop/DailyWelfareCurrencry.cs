/*
 * Shows a single-item daily top-up reward and lets the player claim it. RefreshData clears the
 * award row and builds one entry from the first configured award, showing its amount and icon.
 * Claiming goes through the shop view model. The dialog then closes, and when the reply carries
 * changes it fires a PRODUCT_DROP notification with every configured award and tells QueueAction
 * the step is over.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class DailyWelfareCurrencry : MiddleDialog
{
    public const string UI_RES_NAME = "LadderCombatAwardPanel";

    //UI
    protected UnityEngine.UI.Button _claimBtn;
    protected UIText _carAmountText;
    protected UIText _titleText;
    protected UIText _contentText;
    protected UIText _claimBtnText;
    protected StaticalCard _staticalCard;
    protected IconText _goldAmountText;

    //data
    private ActorDailyTopupRewardDetailVO _topupRewardDetailVO;
    private ShopViewModel _viewModel;
    private GameObject _awardLayout;
    private GameObject _awardItem;

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.shopViewModel;
        InitCompnent();
        InitStaticalLabel();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _topupRewardDetailVO = data as ActorDailyTopupRewardDetailVO;
        // Old entries are removed before the new one is added, so repeated refreshes do not pile
        // up entries.
        TransFormUtil.DestroyChildren(_awardLayout.transform);
        UpdateGoldAmountText();
    }

    //----------------------------------
    // METHODS
    //----------------------------------
    private void UpdateGoldAmountText()
    {
        // Only awards[0] is shown: an amount of 500 displays "+500". The marker at images[2] is
        // hidden.
        var awards = _topupRewardDetailVO.config.reward.awards.awards.Values.ToList();
        var item = GameObject.Instantiate(_awardItem, _awardLayout.transform);
        item.SetActive(true);
        var text = item.GetComponent<UIComponents>().texts[0] as Text;
        var icon = item.GetComponent<UIComponents>().images[0] as Image;
        var foundedLabel = item.GetComponent<UIComponents>().images[2] as Image;
        foundedLabel.gameObject.SetActive(false);
        text.text = "+" + awards[0].amount;
        UIUtils.SetSprite(icon, awards[0].resource.icon);
    }

    //----------------------------------
    // LISTNER ACTION
    //----------------------------------
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_claimBtn).onClick = this.OnClaimButtonClick;

    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_claimBtn).onClick = null;

    }

    private void OnClaimButtonClick(GameObject obj)
    {
        _viewModel.ClaimDailytopupReward(_topupRewardDetailVO.config.sn, (ActorDailyTopupRewardRecordVO result, ActorChanges changes)=>
        {
            // base.Close runs on every reply; QueueAction.Over below is reached only when changes
            // is non-null.
            base.Close(null);

            if (changes != null)
            {
                var awards = _topupRewardDetailVO.config.reward.awards.awards.Values.ToList();
                // 产生掉落效果
                GamePruduct gameProduct = new GamePruduct()
                {
                    startGO = base.transform.position,
                    data = awards,
                };

                // 派出产生掉落物的事件
                // 致使资源UI数据更新
                GameData.actor.Notify("PRODUCT_DROP", gameProduct);

                QueueAction.Instance.Over();
            }
        });
    }
    protected void InitCompnent()
    {
        // The index order in uiComponents must match the prefab. _contentText is hidden in this
        // use of the panel.
        _claimBtn = uiComponents.buttons[0];
        _goldAmountText = uiComponents.texts[0] as IconText;
        _carAmountText = uiComponents.texts[1] as UIText;
        _titleText = uiComponents.texts[2] as UIText;
        _contentText = uiComponents.texts[3] as UIText;
        _contentText.gameObject.SetActive(false);
        _claimBtnText = uiComponents.texts[4] as UIText;

        _staticalCard = uiComponents.objs[0].AddComponent<StaticalCard>();
        _staticalCard.Initialize();

        _awardLayout = uiComponents.objs[1];

        // _awardItem is a hidden template; only its clones in _awardLayout are shown.
        _awardItem = uiComponents.objs[2];
        _awardItem.SetActive(false);
    }

    protected void InitStaticalLabel()
    {
        // These labels never change, so they are set once in Init rather than on each refresh.
        this._titleText.text = APIGame.LOC_TEXT("SHOP_TEXT_62");
        this._claimBtnText.text = APIGame.LOC_TEXT("BUTTON_015");
    }

}
