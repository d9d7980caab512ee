/*
 * Dialog listing countries as flags, five per table row, from which the player picks one.
 * RefreshData reads the country list from the main city view model and works out the row count;
 * OnEnterComplete then connects the table, which calls back into the ITableViewDataSource methods
 * to build and reuse rows. The data flag passed on open decides what a tap does: either it
 * announces a country for the rank list, or it asks the server to change the player's own country.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using game.views.race.ui.things.boss_race.custom_component;

public class ChooseCountryView : MiddleDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "ChooseCountryPanel";
    /// <summary>
    /// Supplies the deduplicated country list used to fill the table.
    /// </summary>
    private MainCityViewModel _viewModel;

    private Button _closeButton;
    private UIText _titleText;
    private ScrollRect _scrollRect;
    private TableView _tableView;
    private GameObject _flagCell;
    private CountryCell _countryCell;
    private List<Country> _countries;
    /// <summary>
    /// Number of five-flag rows, worked out in RefreshData.
    /// </summary>
    private int _rawNum;
    private float _rawHeight;
    /// <summary>
    /// True when a tap should only report the chosen country rather than change the player's
    /// country.
    /// </summary>
    private bool _notChangeActorCountry;

    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.mainCityViewModel;
        InitComponent();
        _titleText.text = APIGame.LOC_TEXT("PLAYERINFO_016");
    }

    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0];
        _titleText = uiComponents.texts[0] as UIText;
        _scrollRect = uiComponents.scrollRects[0];
        _flagCell = uiComponents.objs[0];
        // The template row is moved under the view and hidden, so only its clones appear in the
        // table.
        _flagCell.transform.SetParent(this.transform);
        _flagCell.SetActive(false);
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        _countryCell = _flagCell.gameObject.AddComponent<CountryCell>();
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // A null data means false, so by default a tap changes the player's country.
        _notChangeActorCountry = data != null ? (bool)data : false;
        _countries = _viewModel.NoRepeatCountries();
        // Rounds up so a partial row is still shown; e.g. 12 countries give ceil(2.4) = 3 rows.
        _rawNum = (int)System.Math.Ceiling(_countries.Count / 5.0);
        _rawHeight = _flagCell.transform.GetComponent<RectTransform>().sizeDelta.y;
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // Connected only once the enter step completes, so the table reads the counts RefreshData
        // computed.
        _tableView.dataSource = this;
        _scrollRect.verticalNormalizedPosition = 1.0f;
    }

    public override void AddListener()
    {
      base.AddListener();
      UIEventTrigger.Get(_closeButton).onClick = OnCloseButtonClick;
    }

    public override void RemoveListener()
    {
      base.RemoveListener();
      UIEventTrigger.Get(_closeButton).onClick = null;
    }

    private void OnCloseButtonClick(GameObject obj)
    {
      Close(null);
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return _rawNum;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 90.0f;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Rows reuse cells the table hands back; only a new clone needs its five flag items built.
        var hc = tableView.GetReusableCell(_countryCell.reuseIdentifier) as CountryCell;
        if (hc == null)
        {
            hc = GameObject.Instantiate(_countryCell);
            hc.gameObject.SetActive(true);
            hc.transform.localScale = Vector3.one;
            hc.Init(hc.gameObject);

            SetFormationHeroCell(hc);
        }
        RefreshCellItem(GetCountryByRow(row), hc);
        hc.name = "SelectHeroCell" + row;

        return hc;
    }

    /// <summary>
    /// Moves the cell's flag template under the view, hides it, then clones it five times into the
    /// cell and stores each CountryItem in slots 0 to 4, so countryItems needs at least five slots.
    /// </summary>
    public void SetFormationHeroCell(CountryCell cell)
    {
        cell.countryPrefab.transform.SetParent(this.transform);
        cell.countryPrefab.SetActive(false);

        for (var i = 0; i < 5; i++)
        {
            var go = GameObject.Instantiate(cell.countryPrefab);
            go.transform.localScale = Vector3.one;
            go.transform.SetParent(cell.transform);
            go.gameObject.SetActive(true);
            go.name = "formationHero" + i;
            cell.countryItems[i] = go.GetComponent<CountryItem>();
            cell.countryItems[i].InitComponent();
        }
    }

    /// <summary>
    /// Handlers are reassigned on every refresh, so reused cells follow the current value of
    /// _notChangeActorCountry.
    /// </summary>
    public void RefreshCellItem(Country[] rows, CountryCell cell)
    {
        for (int i = 0; i < 5; i++)
        {
            if (_notChangeActorCountry) 
            {
                UIEventTriggerInScrollRect.Get(cell.countryItems[i].gameObject).onClick = OnClickFlag;
            }
            else
            {
                UIEventTriggerInScrollRect.Get(cell.countryItems[i].gameObject).onClick = OnClickChangeActorCountryFlag;
            }

            // Slots past the row's countries are refreshed with null; e.g. with 12 countries, row
            // 2 holds indices 10 and 11, so slots 2 to 4 get null.
            if (i >= rows.Length)
            {
                cell.countryItems[i].Refresh(null);
            }
            else
            {
                cell.countryItems[i].Refresh(rows[i]);
            }
        }
    }

    /// <summary>
    /// Takes the countries at indices row*5 to row*5+4 that exist in the list; the last row may
    /// return fewer than five.
    /// </summary>
    private Country[] GetCountryByRow(int row)
    {
        var countries = new List<Country>();
        for (int i=0; i<5; i++)
        {
            if (row*5+i <= _countries.Count - 1)
            {
                countries.Add(_countries[row*5+i]);
            }
        }

        return countries.ToArray();
    }


    /// <summary>
    /// Closes the dialog, shows the HUD during the ChangeCountry request and removes it when the
    /// response arrives; the change event is dispatched only if the response passes CheckResponse.
    /// </summary>
    private void OnClickChangeActorCountryFlag(GameObject obj)
    {
        Close(null);
        var heroItem = obj.GetComponent<CountryItem>();
        Log.Debug("asdfadfas", heroItem.country);
        HUDView.Show(null);
        GameService.ChangeCountry(heroItem.country.belongTo, response =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.PLAYER_INFO_COUNTRY_CHANGE, null);
            }
        });
    }

    /// <summary>
    /// Closes the dialog and passes the chosen country with the rank list event, without sending
    /// anything to the server.
    /// </summary>
    private void OnClickFlag(GameObject obj){
      Close(null);
      var heroItem = obj.GetComponent<CountryItem>();
      Log.Debug("asdfadfas", heroItem.country);
      APIGame.eventManager.Dispatcher(EventNotifyType.RANK_LIST_CHANGE_COUNTRY, heroItem.country);
    }
}
