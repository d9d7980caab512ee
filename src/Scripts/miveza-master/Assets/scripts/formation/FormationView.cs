/*
 * The formation screen. A TableView lists the heroes HEROES_PER_ROW per row. The chosen team is
 * kept in _placed, keyed by index into _positions, the site's attacker cells. A click adds a hero
 * to the lowest free cell or takes it out. The start button turns _placed into FormationUnits
 * sorted by cell index, stores them on the FormationVO and passes it to the view model. Attack
 * teams are also written to PlayerPrefs as id|x|y entries joined by semicolons. The key is built
 * from the actor, the chapter type and the combat type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 布阵界面: the player picks the heroes of the battle from the list (three a row); each takes the next free cell of
/// the site's attacker base, up to the site's limit. The start (or save) button keeps the team for the next time and
/// hands the formation over with COMBAT_FORM_FINISH (FormationViewModel.CombatFinished).
/// </summary>
public class FormationView : BaseView, ITableViewDataSource
{
    public const string UI_RES_NAME = "FormationPanel";

    private const int HEROES_PER_ROW = 3;
    private const string PREFS_KEY_FORMATION = "PREFS_KEY_FORMATION_";
    /// <summary>
    /// Used only to build the key of the saved team that ClearTrialFormation deletes.
    /// </summary>
    private const int TRIAL_CHAPTER_TYPE = 6;

    private FormationViewModel _viewModel;

    private ScrollRect _scrollRect;
    private TableView _tableView;
    private FormationHeroCell _heroCell;
    private UIButton _startButton;
    private UIButton _closeButton;
    private UIText _startText;
    private UIText _countText;

    private FormationVO _formationVO;
    private Site _site;
    private int _chapterType;
    private List<HeroCardVO> _heroCardVos = new List<HeroCardVO>();
    /// <summary>
    /// Cells are found by position and then referred to by index; this list is replaced only in
    /// RefreshData.
    /// </summary>
    private List<Vector2> _positions = new List<Vector2>();
    private int _memberLimit;
    // The heroes placed, by the index of their cell in _positions.
    private readonly Dictionary<int, HeroCardVO> _placed = new Dictionary<int, HeroCardVO>();

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        _viewModel = APIGame.viewModelManager.formationViewModel;

        _scrollRect = uiComponents.scrollRects[0];
        // The TableView and the cell component are added at run time; the template cell is moved
        // under this view and hidden, then cloned for each new row.
        _tableView = _scrollRect.gameObject.AddComponent<TableView>();
        GameObject cellObject = uiComponents.objs[0];
        _heroCell = cellObject.AddComponent<FormationHeroCell>();
        cellObject.transform.SetParent(transform);
        cellObject.SetActive(false);
        _startButton = uiComponents.buttons[0] as UIButton;
        _closeButton = uiComponents.buttons[1] as UIButton;
        _startText = uiComponents.texts[0] as UIText;
        _countText = uiComponents.texts[1] as UIText;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Any data that is not a FormationVO leaves _formationVO null, and the next line then
        // throws.
        _formationVO = data as FormationVO;
        _site = DataHelper.GetSite(_formationVO.siteId);
        // The chapter type falls back to 0 when the site is unknown; it feeds the collected-hero
        // query and the PlayerPrefs key.
        _chapterType = _site != null ? _site.GetBelongChapter().type : 0;
        _positions = _site != null && _site.siteMap.attackerBase != null ? new List<Vector2>(_site.siteMap.attackerBase) : new List<Vector2>();
        // The site's limit is used when positive, capped by the number of cells, else the cell
        // count applies; a limit of 5 with 4 cells gives 4, and a limit of 0 with 6 cells gives 6.
        _memberLimit = _site != null && _site.attackerMemberLimit > 0 ? Math.Min(_site.attackerMemberLimit, _positions.Count) : _positions.Count;

        _heroCardVos = LoadHeroes();
        // Selection flags live on the card objects, so they are cleared here and PlaceInitialTeam
        // sets them again for the heroes it places.
        foreach (HeroCardVO card in _heroCardVos)
        {
            card.isSelected = false;
        }
        _placed.Clear();
        PlaceInitialTeam();

        _startText.text = APIGame.LOC_TEXT(_formationVO.buttonType == FormationVO.ButtonType.Save ? "BUTTON_015" : "BUTTON_010");
        UpdateCount();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // The data source is set only once the enter transition completes, so the first table load
        // happens then.
        _tableView.dataSource = this;
        _tableView.ReloadData();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_startButton).onClick = OnStartButtonClick;
        UIEventTrigger.Get(_closeButton).onClick = OnCloseButtonClick;
        // These events are subscribed with += and RemoveListener undoes them with -=, so repeated
        // listener cycles do not stack handlers.
        _viewModel.RefreshFormationTableView += OnRefreshTableView;
        _viewModel.RefreshFormationHeroes += OnRefreshHero;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_startButton).onClick = null;
        UIEventTrigger.Get(_closeButton).onClick = null;
        _viewModel.RefreshFormationTableView -= OnRefreshTableView;
        _viewModel.RefreshFormationHeroes -= OnRefreshHero;
    }

    /// <summary>
    /// Forgets the team kept for the trial tower (its next battle starts with an empty formation).
    /// </summary>
    public void ClearTrialFormation()
    {
        // PrefsKey reads _formationVO.combatType, so _formationVO has to be set, and only the team
        // of that combat type is cleared.
        PlayerPrefs.DeleteKey(PrefsKey(TRIAL_CHAPTER_TYPE));
        PlayerPrefs.Save();
    }

    // The heroes the player may take: those of the match in a friendly duel, else the collected ones; banned ones left out.
    private List<HeroCardVO> LoadHeroes()
    {
        List<HeroCardVO> heroes;
        if (_formationVO.combatType == CombatConstant.COMBAT_TYPE_FRIENDLY_DUEL && _formationVO.friendlyBattleActivity != null)
        {
            heroes = _viewModel.GetFriendlyBattleHeroes(_formationVO.friendlyBattleActivity.subtype, _formationVO.friendlyBattleActivity.activityId);
        }
        else
        {
            heroes = _viewModel.GetCollectedMercenaries(_chapterType, _site != null ? _site.chapterId : 0);
        }
        heroes = heroes ?? new List<HeroCardVO>();
        if (_formationVO.disabledUnits != null)
        {
            // A hero is dropped only when disabledUnits holds its id with the value true; an entry
            // set to false keeps the hero.
            heroes.RemoveAll(card => _formationVO.disabledUnits.ContainsKey(card.id) && _formationVO.disabledUnits[card.id]);
        }
        return heroes;
    }

    // The team given with the formation, else the one kept from the last battle of this kind.
    private void PlaceInitialTeam()
    {
        // Defense takes defenseForm as given, while attack falls back to the saved team when
        // attackForm is null or empty.
        List<FormationUnit> units = _formationVO.formationType == FormationVO.FormType.Defense ? _formationVO.defenseForm : _formationVO.attackForm;
        if (_formationVO.formationType == FormationVO.FormType.Attack && (units == null || units.Count == 0))
        {
            units = LoadSavedTeam();
        }
        if (units == null)
        {
            return;
        }
        foreach (FormationUnit unit in units)
        {
            if (unit == null || unit.unit == null)
            {
                continue;
            }
            HeroCardVO card = _heroCardVos.Find(c => c.id == unit.unit.id);
            // A unit is skipped when its hero is not in the list, its position matches no cell,
            // its cell is already taken or the limit is reached, so earlier units win.
            int index = _positions.FindIndex(p => Mathf.Approximately(p.x, unit.position.x) && Mathf.Approximately(p.y, unit.position.y));
            if (card != null && index >= 0 && !_placed.ContainsKey(index) && _placed.Count < _memberLimit)
            {
                card.isSelected = true;
                _placed[index] = card;
            }
        }
    }

    private string PrefsKey(int chapterType)
    {
        // Key example: actor 1001, chapter type 6 and combat type 2 give
        // PREFS_KEY_FORMATION_1001_6_2.
        return PREFS_KEY_FORMATION + GameData.actorId + "_" + chapterType + "_" + _formationVO.combatType;
    }

    private List<FormationUnit> LoadSavedTeam()
    {
        string saved = PlayerPrefs.GetString(PrefsKey(_chapterType), string.Empty);
        if (string.IsNullOrEmpty(saved))
        {
            return null;
        }
        List<FormationUnit> units = new List<FormationUnit>();
        // Entries without exactly three fields are skipped, and so are ids missing from the
        // current hero list; SaveTeam writes strings such as 12|3|1;15|4|2.
        foreach (string entry in saved.Split(';'))
        {
            string[] fields = entry.Split('|');
            if (fields.Length != 3)
            {
                continue;
            }
            HeroCardVO card = _heroCardVos.Find(c => c.id == Utils.CheckInt(fields[0]));
            if (card != null)
            {
                // Positions come back as whole numbers because SaveTeam stored them cast to int.
                units.Add(new FormationUnit { unit = card, position = new Vector2(Utils.CheckInt(fields[1]), Utils.CheckInt(fields[2])) });
            }
        }
        return units;
    }

    private void SaveTeam(List<FormationUnit> units)
    {
        List<string> entries = new List<string>();
        foreach (FormationUnit unit in units)
        {
            // The int cast truncates toward zero, so 2.7 is stored as 2.
            entries.Add(unit.unit.id + "|" + (int)unit.position.x + "|" + (int)unit.position.y);
        }
        PlayerPrefs.SetString(PrefsKey(_chapterType), string.Join(";", entries.ToArray()));
        PlayerPrefs.Save();
    }

    private void UpdateCount()
    {
        // Placed count over the limit, e.g. 2/5.
        _countText.text = _placed.Count + "/" + _memberLimit;
    }

    // A hero of the list joins the team on the first free cell, or leaves it.
    private void OnHeroClick(FormationHeroItem item)
    {
        HeroCardVO card = item.heroCardVo;
        int placedAt = -1;
        // Cards are matched by reference, so the card has to be the same object stored in _placed;
        // OnRefreshTableView keeps this true by rebinding the placed entries to the reloaded
        // cards.
        foreach (KeyValuePair<int, HeroCardVO> pair in _placed)
        {
            if (pair.Value == card)
            {
                placedAt = pair.Key;
                break;
            }
        }
        if (placedAt >= 0)
        {
            _placed.Remove(placedAt);
            item.SetSelect(false);
        }
        else
        {
            // At the limit the hero is not added, and a toast shows the limit.
            if (_placed.Count >= _memberLimit)
            {
                Toast.Show(APIGame.LOC_TEXT("FORMATION_VIEW_002", _memberLimit), 1.5f);
                return;
            }
            // The lowest free index is taken, so a gap fills first: with cells 0, 1 and 2 placed
            // and 1 removed, the next hero goes to 1. A free cell always exists here, because the
            // count is below the limit and the limit never exceeds the cell count.
            for (int i = 0; i < _positions.Count; i++)
            {
                if (!_placed.ContainsKey(i))
                {
                    _placed[i] = card;
                    item.SetSelect(true);
                    break;
                }
            }
        }
        UpdateCount();
    }

    private void OnStartButtonClick(GameObject go)
    {
        if (_placed.Count == 0)
        {
            Toast.Show(APIGame.LOC_TEXT("FORMATION_VIEW_001"), 1.5f);
            return;
        }
        // Sorting puts the units in cell order, whatever order the heroes were picked in.
        List<int> indexes = new List<int>(_placed.Keys);
        indexes.Sort();
        List<FormationUnit> units = new List<FormationUnit>();
        foreach (int index in indexes)
        {
            units.Add(new FormationUnit { unit = _placed[index], position = _positions[index] });
        }
        if (_formationVO.formationType == FormationVO.FormType.Defense)
        {
            _formationVO.defenseForm = units;
        }
        else
        {
            _formationVO.attackForm = units;
            // Only attack teams are kept for next time; defense teams exist only on the
            // FormationVO.
            SaveTeam(units);
        }
        _viewModel.CombatFinished(_formationVO);
        // The view closes itself only for a saved attack team; otherwise it stays open after the
        // view model call.
        if (_formationVO.buttonType == FormationVO.ButtonType.Save && _formationVO.formationType == FormationVO.FormType.Attack)
        {
            APIGame.viewManager.HideView<FormationView>();
        }
    }

    private void OnCloseButtonClick(GameObject go)
    {
        APIGame.viewManager.HideView<FormationView>();
    }

    private void OnRefreshTableView()
    {
        if (_formationVO == null)
        {
            return;
        }
        _heroCardVos = LoadHeroes();
        foreach (HeroCardVO card in _heroCardVos)
        {
            card.isSelected = false;
        }
        // The entries are copied before _placed is cleared because they are needed to rebuild it;
        // heroes missing from the reloaded list leave the team, and the rest keep their cells.
        List<KeyValuePair<int, HeroCardVO>> placed = new List<KeyValuePair<int, HeroCardVO>>(_placed);
        _placed.Clear();
        foreach (KeyValuePair<int, HeroCardVO> pair in placed)
        {
            HeroCardVO card = _heroCardVos.Find(c => c.id == pair.Value.id);
            if (card != null)
            {
                card.isSelected = true;
                _placed[pair.Key] = card;
            }
        }
        UpdateCount();
        _tableView.ReloadData();
    }

    private void OnRefreshHero(ActorMercenary mercenary)
    {
        if (mercenary == null)
        {
            return;
        }
        // Only the level is taken from the mercenary; the card's other fields stay as loaded.
        HeroCardVO card = _heroCardVos.Find(c => c.id == mercenary.mercenaryId);
        if (card != null)
        {
            card.level = mercenary.level;
            _tableView.ReloadData();
        }
    }

    #region TableView

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // Ceiling division: 7 heroes give (7+2)/3 = 3 rows, and 0 heroes give 0 rows.
        return (_heroCardVos.Count + HEROES_PER_ROW - 1) / HEROES_PER_ROW;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 160;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A reused cell already holds its three items; only a new cell clones the template and
        // builds them, each with its click wired to OnHeroClick.
        FormationHeroCell cell = _tableView.GetReusableCell(_heroCell.reuseIdentifier) as FormationHeroCell;
        if (cell == null)
        {
            cell = Instantiate(_heroCell);
            cell.gameObject.SetActive(true);
            cell.transform.localScale = Vector3.one;
            cell.Init(cell.gameObject);
            // The cell's hero prefab is hidden and serves only as the source of the three item
            // clones.
            cell.formationHeroPrefab.SetActive(false);
            for (int i = 0; i < HEROES_PER_ROW; i++)
            {
                GameObject heroObject = Instantiate(cell.formationHeroPrefab, cell.transform);
                heroObject.name = "formationHero" + i;
                heroObject.SetActive(true);
                FormationHeroItem item = heroObject.GetComponent<FormationHeroItem>();
                item.InitComponent();
                item.OnClick = OnHeroClick;
                cell.fmHeros[i] = item;
            }
        }
        cell.name = "FormationHeroCell" + row;
        for (int i = 0; i < HEROES_PER_ROW; i++)
        {
            int index = row * HEROES_PER_ROW + i;
            // Slots past the end of the list get null, which hides their item; with 7 heroes, row
            // 2 shows index 6 and hides two slots.
            HeroCardVO card = index < _heroCardVos.Count ? _heroCardVos[index] : null;
            cell.heroCardVos[i] = card;
            cell.fmHeros[i].Refresh(card);
        }
        return cell;
    }

    #endregion
}
