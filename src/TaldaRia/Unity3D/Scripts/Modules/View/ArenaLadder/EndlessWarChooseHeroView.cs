/*
 * Dialog listing reserve heroes that can be summoned into the current combat, laid out five per
 * row in a table view. RefreshData takes a list of reserve-role tuples, turns each into a
 * HeroCardVO, sorts them and derives the row count. The table starts asking for rows once
 * OnEnterComplete sets this view as its data source. Each newly cloned row cell gets five hero
 * items cloned from its prefab. Clicking a summonable hero asks the combat singleton to prepare
 * that summon and then closes the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using game.views.endless.custom_component;

public class EndlessWarChooseHeroView : BigDialog, ITableViewDataSource
{
    public const string UI_RES_NAME = "EndlessWarChooseHeroPanel";
    public TableView tableView;

    private CombatLogic _combatLogic;
    private int _rowNum;

    private Button _closeButton;
    private ScrollRect _scrollView;
    private GameObject _endlessWarHeroCell;
    private EndlessHeroCell _fmHeroCell;
    private GameObject _chooseHeroItem;
    private UIText _titleText;

    private List<Tuple<CombatInitReserveRoleVO, bool>> reserveRoleVO;

    private List<HeroCardVO> _formationHeroesData;
    public EndlessWarChooseHeroView() { }

    public override void Init()
    {
        base.Init();
        viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
        _combatLogic = SingletonBase<CombatLogic>.GetInstance();
        InitComponents();
        _titleText.text = APIGame.LOC_TEXT("ENDLESSWAR_TEXT_14");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        reserveRoleVO = data as List<Tuple<CombatInitReserveRoleVO, bool>>;
        // Five heroes per row, rounded up. For example, 12 heroes give ceil(2.4) = 3 rows, with
        // the last row holding two.
        _rowNum = (int)(Math.Ceiling(reserveRoleVO.Count / 5.0));
        RefreshformationHeroesData();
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

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        tableView.dataSource = this;
        // A value of 1 puts the scroll view at its top, so the list opens on the first row.
        _scrollView.verticalNormalizedPosition = 1;
    }
    
    private void InitComponents()
    {
        _closeButton = uiComponents.buttons[0];

        _titleText = uiComponents.texts[0] as UIText;

        _scrollView = uiComponents.scrollRects[0];
        tableView = _scrollView.gameObject.AddComponent<TableView>();

        _endlessWarHeroCell = uiComponents.objs[0];
        _fmHeroCell = _endlessWarHeroCell.gameObject.AddComponent<EndlessHeroCell>();
        // The template cell is moved under the dialog and hidden, so it serves only as a source
        // for clones.
        _fmHeroCell.transform.SetParent(this.transform);
        _fmHeroCell.gameObject.SetActive(false);
    }



    void RefreshformationHeroesData()
    {
        _formationHeroesData = new List<HeroCardVO>();

        for (int i = 0; i < reserveRoleVO.Count; i++)
        {
            _formationHeroesData.Add(HeroCardVO.TransformReserveRoleVO(reserveRoleVO[i]));
        }

        _formationHeroesData.Sort((x, y) =>
        {
            // Summonable heroes come first, then higher rarity, then higher level. For example, a
            // summonable rarity 3 hero sorts before a non-summonable rarity 5 one.
            if (x.summonAble != y.summonAble) return x.summonAble ? -1 : 1;
            else if (x.rarity != y.rarity)
                return y.rarity - x.rarity;
            else if (x.level != y.level)
                return y.level - x.level;
            else
                return 0;
        });
    }


    private void OnCloseButtonClick(GameObject obj)
    {
        Close();
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        int s = _rowNum;

        return s;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return 155;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        EndlessHeroCell cell = tableView.GetReusableCell(_fmHeroCell.reuseIdentifier) as EndlessHeroCell;
        if (cell == null)
        {
            cell = Instantiate(_fmHeroCell);
            cell.gameObject.SetActive(true);
            cell.transform.localScale = Vector3.one;
            cell.Init(cell.gameObject);
            // Hero items are only built for a freshly cloned cell; a reused cell keeps the five it
            // already has.
            SetFormationHeroCell(cell);
        }
        cell.name = "SelectHeroCell" + row;
        RefreshFormationHeroCell(GetHeroCardVoByRow(row), cell);
        return cell;
    }

    public void SetFormationHeroCell(EndlessHeroCell cell)
    {
        // The item prefab is parked on the dialog and hidden, so only the five clones made below
        // appear inside the cell.
        cell.formationHeroPrefab.transform.SetParent(this.transform);
        cell.formationHeroPrefab.SetActive(false);

        for (int i = 0; i < 5; i++)
        {
            GameObject formationHero = Instantiate(cell.formationHeroPrefab);
            formationHero.transform.localScale = Vector3.one;
            formationHero.transform.SetParent(cell.transform);
            formationHero.name = "formationHero" + i;
            cell.fmHeros[i] = formationHero.GetComponent<EndlessChooseHeroItem>();
            cell.fmHeros[i].InitComponent();
            // Every hero item reports its clicks to OnClickFormationHero.
            UIEventTriggerInScrollRect.Get(cell.fmHeros[i].gameObject).onClick = OnClickFormationHero;
        }
    }

    public void RefreshFormationHeroCell(HeroCardVO[] heroCardVo, EndlessHeroCell cell)
    {
        for (int i = 0; i < 5; i++)
        {
            // Slots past the row's hero count are refreshed with null. For example, the last row
            // of 12 heroes fills slots 0 and 1 and clears slots 2 to 4.
            if (i >= heroCardVo.Length)
            {
                cell.fmHeros[i].Refresh(null);
            }
            else
            {
                cell.heroCardVos[i] = heroCardVo[i];
                cell.fmHeros[i].heroCardVo = heroCardVo[i];
                cell.fmHeros[i].Refresh(heroCardVo[i]);
            }
        }
    }

    private HeroCardVO[] GetHeroCardVoByRow(int row)
    {
        List<HeroCardVO> heros = new List<HeroCardVO>();
        for (int i = 0; i < 5; i++)
        {
            // Indices past the end of the sorted list are skipped, so the last row may return a
            // shorter array. With 12 heroes, row 2 yields indices 10 and 11.
            if (row * 5 + i > _formationHeroesData.Count - 1)
                continue;
            heros.Add(_formationHeroesData[row * 5 + i]);
        }
        return heros.ToArray();
    }

    public void OnClickFormationHero(GameObject obj)
    {
        EndlessChooseHeroItem item = obj.GetComponent<EndlessChooseHeroItem>();
        HeroCardVO heroCardVO = item.heroCardVo;
        // Non-summonable heroes ignore the click and leave the dialog open.
        if (!heroCardVO.summonAble)
        {
            return;

        }
        Log.Debug(heroCardVO.inCombatId);
        _combatLogic.PrepareSummonReserveRole(heroCardVO.inCombatId);

        Close();

    }







}
