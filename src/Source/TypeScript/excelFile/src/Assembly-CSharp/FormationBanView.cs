/*
 * Lets the player ban opponent cards before a formation starts, within a time limit. RefreshData
 * reads the MatchedVO: the opponent, the countdown and the ban limit; it resets the ban count and
 * lists the opponent's mercenaries three to a table row. OnEnterComplete binds the table to this
 * view and starts a per-second tick. When the tick reaches zero it runs the OK action as if the
 * button were pressed. Each card click sends a disable request, and the card flips only in the
 * server callback. RefreshData must run before OnEnterComplete because the table reads
 * _heroCardVos and _rows.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//BAN卡选择
public class FormationBanView : BaseView, ITableViewDataSource
{
    public const string UI_RES_NAME = "FormationBanPanel";

    private FormationViewModel _viewModel;

    private RaceActorVO _raceActorVo;

    private List<RaceMercenaryVO> _heroCardVos;

    private int _rows;
    private ScrollRect _scrollRect;
    private TableView _tableView;
    private FormationHeroBanCell _cell;

    private UIText _okBtnText;
    private UIText _disableAmountText;
    private UIText _countDownText;

    private UIText _targetNameText;
    private UIText _targetGuildNameText;
    private UIText _targetServerNameText;

    private UIButton _okBtn;
    private GameObject _targetHeadItem;
    private PlayerHeadCard _headCard;

    private int _disableAmount;

    /// <summary>
    /// The defaults for this field and _countDown are replaced by the MatchedVO values in
    /// RefreshData.
    /// </summary>
    private int _totalDisableAmount = 5;

    private MatchedVO _matchedVo;

    private int _countDown = 20;

    public override void Init() 
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        _viewModel = APIGame.viewModelManager.formationViewModel;
        InitComponents();
        InitStaticalLabel();
    }

    public override void OnEnter() 
    {
        base.OnEnter();
        _okBtnText.text = APIGame.LOC_TEXT("BUTTON_010");
        // Restores the OK button's normal look, which OnOkBtnClick greys.
        UIUtils.UnGreyImage(_okBtn.GetComponent<Image>());
        _okBtnText.StyleType = UITextStyleType.BUTTON_NORMAL;
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void AddListener() 
    {
        base.AddListener();
        UIEventTrigger.Get(_okBtn).onClick = OnOkBtnClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_okBtn).onClick = null;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _matchedVo = data as MatchedVO;
        _raceActorVo = _matchedVo.raceActorVo;
        _countDown = _matchedVo.countdown;

        // The ban counter text is not redrawn here; it first updates when a ban is confirmed.
        _disableAmount = 0;
        _totalDisableAmount = _matchedVo.disableAmount;

        UpdateCownDownText();

        _heroCardVos = _raceActorVo.raceMercenaryVos.Values.ToList();
        // Rounds up, so for example 7 cards give 7/3 = 2.33, or 3 rows.
        _rows = Mathf.CeilToInt((float)_heroCardVos.Count / 3);

        UpdateTargetInfo();
    }
    
    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        _tableView.dataSource = this;
        TickUtil.TickPerSecond(OnCountDown);
    }

    private void UpdateTargetInfo()
    {
        _targetNameText.text = _raceActorVo.name;
        // An empty or null guild name falls back to a localized placeholder.
        _targetGuildNameText.text = !string.IsNullOrEmpty(_raceActorVo.guildName) ? _raceActorVo.guildName : APIGame.LOC_TEXT("ARENA_TEXT_44");
        _targetServerNameText.text = _raceActorVo.serverName;
        _headCard.UpdatePrefab2(_raceActorVo.headVo);
    }

    private void OnCardClickCallback(MercenaryCard mercenaryCard)
    {
        // The limit counts only bans the server has confirmed, because _disableAmount increases
        // inside the callback and not when the request is sent.
        if(_disableAmount >= _totalDisableAmount)
        {
            Toast.Show(APIGame.LOC_TEXT("LADDER_TEXT_07"), 2f);
            return;
        }

        System.Action callback = () =>
        {
            mercenaryCard.ChangeCardDisableState();

            _disableAmount++;
            UpdateDisableAmountText();
        };
        // The request carries the enemy mercenary id. The callback flips the card state, counts
        // the ban and redraws the counter.
        _viewModel.SendDisableCardRequest(mercenaryCard.raceMercenaryVo.enemyVo.id, callback);
    }

    private void UpdateDisableAmountText()
    {
        _disableAmountText.text = string.Format("{0} {1}/{2}", APIGame.LOC_TEXT("LADDER_TEXT_05"), _disableAmount, _totalDisableAmount);
    }

    private void OnCountDown()
    {
        _countDown --;
        // With a countdown of 20, the 20th tick reaches 0 and confirms automatically. Values below
        // zero are clamped so the label never shows a negative time.
        if (_countDown <= 0)
        {
            _countDown = 0;
            OnOkBtnClick();
        }
        UpdateCownDownText();
    }

    private void UpdateCownDownText()
    {
        _countDownText.text = string.Format("{0} <size=34><color=#FFC000FF>{1}S</color></size>", APIGame.LOC_TEXT("LADDER_TEXT_08"), _countDown);
    }

    private void OnOkBtnClick(GameObject go = null)
    {
        // Stopping the tick first means the automatic confirm cannot fire after a manual press.
        TickUtil.StopPerSecondTick(OnCountDown);
        UIUtils.GreyImage(_okBtn.GetComponent<Image>());
        _okBtnText.text = APIGame.LOC_TEXT("LADDER_TEXT_10");
        _okBtnText.StyleType = UITextStyleType.BUTTON_GREY;
        _viewModel.SendBeginFormationRequest(_matchedVo);
    }

    private void InitComponents()
    {
        _scrollRect = uiComponents.scrollRects[0];
        // The TableView is added at runtime and pulls rows from this view through the interface
        // below; _cell serves as the template for new row instances.
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _cell = uiComponents.objs[0].AddComponent<FormationHeroBanCell>();
        _okBtnText = uiComponents.texts[0] as UIText;
        _disableAmountText = uiComponents.texts[1] as UIText;
        _targetNameText = uiComponents.texts[2] as UIText;
        _targetGuildNameText = uiComponents.texts[3] as UIText;
        _targetServerNameText = uiComponents.texts[4] as UIText;
        _countDownText = uiComponents.texts[5] as UIText;
        _okBtn = uiComponents.buttons[0] as UIButton;
        GameObject headObj = uiComponents.objs[5];
        _headCard = headObj.AddComponent<PlayerHeadCard>();
        _headCard.Initialize();
    }

    private void InitStaticalLabel()
    {

    }

    #region interface
    public int GetNumberOfRowsForTableView(TableView tableView)
    { 
        return _rows;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row has the same fixed height of 160.
        return 160;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A reused cell keeps the click callback it was given when cloned, so the callback is set
        // only on fresh clones.
        FormationHeroBanCell cell = _tableView.GetReusableCell(_cell.reuseIdentifier) as FormationHeroBanCell;
        if (cell == null)
        {
            cell = Object.Instantiate(_cell) as FormationHeroBanCell;
            cell.Initialize(cell.gameObject);
            cell.transform.localScale = Vector3.one;
            cell.CardClickCallback = OnCardClickCallback;
        }
        UpdateCell(cell, row);
        cell.gameObject.SetActive(true);
        return cell;
    } 
    #endregion

    private void UpdateCell(FormationHeroBanCell cell, int row)
    {
        int len = _heroCardVos.Count;
        for (int i = 0; i < 3; i ++)
        {
            // Slot i of a row shows card i + row*3. With 7 cards, row 2 shows card 6 and passes
            // null to slots 1 and 2.
            cell.UpdatePrafab(i + row * 3 >= len ? null : _heroCardVos[i + row * 3], i);
        }
    }
}
