/*
 * Full-screen hero list drawn by a TableView in rows of five cards, split into three sections:
 * collected, uncollected and coming soon. The view is the table's data source. GetRow stores the
 * row count of each section in fields, and GetHeightOfRow, GetCellForRowInTableView and
 * GetHeroCardVoByRow use those fields to map a table row to a section and offset, so the row count
 * has to be asked for first. The lists are loaded from the view model on enter and whenever
 * RefreshHeroesView fires while listening, and a dropdown in row 0 refilters the collected list.
 * The first visit plays a guided scroll and a talk view, with back key and raycasts blocked; later
 * visits slide the viewport in.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using superFunction;
using superGraphicRaycast;
using superTween;
using UnityEngine;
using UnityEngine.UI;

public class HeroesView : FullScreenWindowView, ITableViewDataSource
{
    #region Const Variables

    public const string UI_RES_NAME = "HeroesPanel";

    #endregion


    #region Public Variables 
    public TableView tableView;
    public GameObject heroesCardCellObj;
    public GameObject heroesCard;
    public GameObject heroCard;


    private HeroesCardCell _heroesCardcell;
    private ScrollRect _scrollView;


    private HeroesViewModel _viewModel;
    private List<HeroCardVO> _collectedHeroes;
    private List<HeroCardVO> _uncollectedHeroes;
    private List<HeroCardVO> _comingSoonHeroes;

    private double _collectRow;
    private double _uncollectRow;
    private double _comingSoonRow;
    private bool _inGuide = false;

    #endregion

    #region Private Functions

    /// <summary>
    ///  可以获得的雇佣兵行数.
    /// </summary>
    private double GetRow()
    {
        // Each section takes ceil(count / 5) rows; example: 7 collected give 2 rows, 0 give 0
        // rows. These cached fields drive all later row mapping.
        _collectRow = System.Math.Ceiling(_collectedHeroes.Count / 5.0);
        _uncollectRow = System.Math.Ceiling(_uncollectedHeroes.Count / 5.0);
        _comingSoonRow = System.Math.Ceiling(_comingSoonHeroes.Count / 5.0);
        return _collectRow + _uncollectRow + _comingSoonRow;
    }

    /// <summary>
    /// 根据行数返回高度.
    /// </summary>
    private float GetHeightOfRow(int row)
    {
        // Example with 7 collected (_collectRow = 2): row 0 is 330 (header and dropdown), row 1 is
        // 250, row 2 is 285 (first row after the collected block), and rows 3 onward are 220.
        if (row == 0)
        {
            return 330;
        }
        if (row > 0 && row < _collectRow)
        {
            return 250;
        }
        else if (row == _collectRow)
        {
            return 285;
        }
        return 220;
    }

    /// <summary>
    /// 初始化 HeroesCardCell.
    /// </summary>
    private void SetHeroesCardCell(HeroesCardCell cell)
    {
        // The card template is detached and hidden, five pooled copies are parented into the
        // cell's grid and wired to OnClickHeroCard, and then the template is destroyed, so this
        // runs once per newly created cell.
        cell.heroCardPrefab.transform.SetParent(null);
        cell.heroCardPrefab.gameObject.SetActive(false);
        for (int i = 0; i < 5; i++)
        {
            GameObject heroCardInstance = GameObjectPool.GetObject(cell.heroCardPrefab).obj;
            heroCardInstance.transform.localScale = Vector3.one;
            heroCardInstance.transform.SetParent(cell.heroesCardPrefab.transform);
            heroCardInstance.name = "heroCard" + i;
            cell.heroCardArr[i] = heroCardInstance.GetComponent<HeroCard>();
            cell.heroCardArr[i].Initialize();
            UIEventTriggerInScrollRect.Get(cell.heroCardArr[i].gameObject).onClick = OnClickHeroCard;
        }
        GameObject.Destroy(cell.heroCardPrefab);
    }

    /// <summary>
    /// 刷新 HeroesCardCell.
    /// </summary>
    /// <param name="heroCardVos">HeroesCardCell包含的 HeroCardVo数组.</param>
    /// <param name="cell">HeroesCardCell实例.</param>
    private void RefreshHeroesCardCell(HeroCardVO[] heroCardVos, HeroesCardCell cell)
    {
        // Slots beyond this row's entries are hidden. heroCardVos keeps the shown entries so a
        // click can map a card back to its data.
        for (var i = 0; i < 5; i++)
        {
            var heroCard = cell.heroCardArr[i];
            if (i >= heroCardVos.Length)
            {

                heroCard.gameObject.SetActive(false);
                heroCard = null;
                continue;
            }
            else
            {
                var heroCardVo = heroCardVos[i];
                cell.heroCardVos[i] = heroCardVos[i];
                heroCard.gameObject.SetActive(true);
                heroCard.Refresh(heroCardVo);
            }
        }
    }

    /// <summary>
    /// 打开HeroDetailView.
    /// </summary>
    private void OnClickHeroCard(GameObject obj)
    {
        // Cards were parented to heroesCardPrefab, so card, then grid, then the grid's parent,
        // which must carry the HeroesCardCell.
        var cell = obj.transform.parent.transform.parent.GetComponent<HeroesCardCell>();
        for (var i = 0; i < cell.heroCardArr.Length; i++)
        {
            if (obj == cell.heroCardArr[i].gameObject)
            {
                var heroCardVo = cell.heroCardVos[i];
                Debug.Log(heroCardVo.name);
                // Uncollected hidden-1 heroes show a level or a generic toast. Uncollected
                // hidden-2 heroes show the same text as the coming-soon header. Hidden-0 or
                // collected heroes open the detail module unless they are uncollected and above
                // the actor's level. Other combinations do nothing.
                if (heroCardVo.hidden == 1 && !heroCardVo.isCollected)
                {
                    if (heroCardVo.minActorLevel > GameData.actor.level)
                    {
                        Toast.Show(APIGame.LOC_TEXT("HEROES_VIEW_010", heroCardVo.minActorLevel));
                    }
                    else
                    {
                        Toast.Show(APIGame.LOC_TEXT("HEROES_VIEW_007"));
                    }
                }
                else if (heroCardVo.hidden == 2 && !heroCardVo.isCollected)
                {
                    Toast.Show(APIGame.LOC_TEXT("SITE_TEXT_24"));
                }
                else if (heroCardVo.hidden == 0 || heroCardVo.isCollected)
                {
                    if(!heroCardVo.isCollected && heroCardVo.minActorLevel > GameData.actor.level)
                    {
                        Toast.Show(APIGame.LOC_TEXT("HEROES_VIEW_010", heroCardVo.minActorLevel));
                    }
                    else
                    {
                        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroDetailModule_show", heroCardVo.id, false);
                    }
                }

                break;
            }
        }

    }

    /// <summary>
    /// 根据行数返回对应的HeroCardVoArr.
    /// </summary>
    private HeroCardVO[] GetHeroCardVoByRow(int row)
    {
        // Example with _collectRow 2 and _uncollectRow 1: row 1 takes collected 5 to 9, row 2
        // takes uncollected 0 to 4, and row 3 takes coming soon 0 to 4. The index check stops at
        // the list end, so a section's last row may be short.
        var heroCardVoArr = new List<HeroCardVO>();
        for (var i = 0; i < 5; ++i)
        {
            if (row < _collectRow)
            {
                if (row * 5 + i <= _collectedHeroes.Count - 1)
                {
                    heroCardVoArr.Add(_collectedHeroes[row * 5 + i]);
                }
            }
            else if (row >= _collectRow && row < _collectRow + _uncollectRow)
            {
                if ((row - _collectRow) * 5 + i <= _uncollectedHeroes.Count - 1)
                {
                    heroCardVoArr.Add(_uncollectedHeroes[(int)(row - _collectRow) * 5 + i]);
                }
            }
            else
            {
                if ((row - _collectRow - _uncollectRow) * 5 + i <= _comingSoonHeroes.Count - 1)
                {
                    heroCardVoArr.Add(_comingSoonHeroes[(int)(row - _collectRow - _uncollectRow) * 5 + i]);
                }
            }
        }
        return heroCardVoArr.ToArray();
    }

    private void RefreshView()
    {
        // Repeats OnEnter's loading. Reassigning dataSource, as the filter callback also does,
        // hands the table the reloaded lists.
        _viewModel.Init();
        _collectedHeroes = _viewModel.Filtrate();
        _uncollectedHeroes = _viewModel.uncollectedMercenaries;
        _comingSoonHeroes = _viewModel.comingSoonMercenaries;
        tableView.dataSource = this;
    }

    #endregion

    #region Override Functions

    public override void Init()
    {
        base.Init();
        this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        _viewModel = APIGame.viewModelManager.heroesViewModel;
        InitComponent();
        // The TableView was added to the scroll view in InitComponent and is only looked up here.
        tableView = _scrollView.GetComponent<TableView>();
        _heroesCardcell = heroesCardCellObj.GetComponent<HeroesCardCell>();
        // The template cell stays inactive under this view and is cloned in
        // GetCellForRowInTableView.
        _heroesCardcell.transform.SetParent(transform);
        _heroesCardcell.gameObject.SetActive(false);
        // Whenever this view becomes the top of the view stack, the header text is set to this
        // screen's title.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, stackTopView =>
        {
            if (stackTopView as BaseView == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HEADER_TEXT_001"));
            }
        });
    }

    private void InitComponent()
    {
        _scrollView = this.uiComponents.scrollRects[0];
        heroesCardCellObj = this.uiComponents.objs[0];
        // heroesCard and heroCard come from nested UIComponents, each at objs[0], of the cell
        // template and then the grid.
        heroesCardCellObj.AddComponent<HeroesCardCell>();
        heroesCard = heroesCardCellObj.GetComponent<UIComponents>().objs[0];
        _scrollView.gameObject.AddComponent<TableView>().GetComponent<TableView>();
        heroCard = heroesCard.GetComponent<UIComponents>().objs[0];
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _viewModel.Init();
        _collectedHeroes = _viewModel.Filtrate();
        _uncollectedHeroes = _viewModel.uncollectedMercenaries;
        _comingSoonHeroes = _viewModel.comingSoonMercenaries;
        _scrollView.GetComponent<TableView>().dataSource = this;


        // The flag is set and saved before the guide starts, so the guide plays only once.
        // Raycasts closed under the key "aa" are reopened when the talk view signals it has shown.
        // ShowGuide runs two frames later through nested NextFrameCall.
        if(!GameData.actor.actorStatus.hasShowHeroesViewIntro)
        {
            GameData.actor.actorStatus.hasShowHeroesViewIntro = true;
            GameData.actor.actorStatus.Refresh();

            SuperGraphicRaycast.SetIsOpen(false, "aa");

            Action action = () => {
                SuperTween.Instance.NextFrameCall(ShowGuide);
            };
            SuperTween.Instance.NextFrameCall(action);
        }
        else
        {
            // The viewport's top edge starts one viewport height down and tweens to 0 over 0.25
            // seconds, with the list scrolled to the top.
            float begainValue = -_scrollView.viewport.rect.height;
            _scrollView.viewport.offsetMax = new Vector2(0, begainValue);

            DOTween.To(() => begainValue, x => _scrollView.viewport.offsetMax = new Vector2(0, x), 0, 0.25f);
            _scrollView.verticalNormalizedPosition = 1;
        }

    }

    public override void AddListener()
    {
        base.AddListener();
        _viewModel.RefreshHeroesView += RefreshView;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        _viewModel.RefreshHeroesView -= RefreshView;
    }

    #endregion


    #region TableView Functions
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        // Also fills _collectRow, _uncollectRow and _comingSoonRow, which the other row callbacks
        // read.
        return (int)GetRow();
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return GetHeightOfRow(row);
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Cells are reused, so every header, tip, spacing and dropdown setting is reset before the
        // row-specific branch sets its own.
        var cell = tableView.GetReusableCell(_heroesCardcell.reuseIdentifier) as HeroesCardCell;
        if (cell == null)
        {
            cell = GameObject.Instantiate(_heroesCardcell);
            cell.gameObject.SetActive(true);
            cell.transform.localScale = Vector3.one;
            cell.Init(cell.gameObject);
            SetHeroesCardCell(cell);
        }
        cell.titletext.text = string.Empty;
        cell.tipText.text = string.Empty;
        cell.tipText.gameObject.GetComponent<LayoutElement>().minHeight = 0;
        cell.titleImage.gameObject.SetActive(false);
        cell.GetComponent<VerticalLayoutGroup>().spacing = 0;
        cell._dropDown.SetActive(false);

        if (row == 0)
        {
            // The filter callback changes only the collected list; the cached row counts are
            // recomputed when the table asks for rows again.
            cell.InitFiltrate(_viewModel.FiltrateType, (filtrateType) =>
            {
                _viewModel.FiltrateType = filtrateType;
                _collectedHeroes = _viewModel.Filtrate();
                tableView.dataSource = this;
                _scrollView.verticalNormalizedPosition = 1;
            });
            cell._dropDown.SetActive(true);
            cell.titletext.text = APIGame.LOC_TEXT("HEROES_VIEW_004");
            cell.tipText.text = APIGame.LOC_TEXT("SITE_TEXT_22");
            cell.tipText.gameObject.GetComponent<LayoutElement>().minHeight = 30;
            cell.titleImage.gameObject.SetActive(true);
            cell.heroesCardPrefab.GetComponent<GridLayoutGroup>().cellSize = new Vector2(200, 250);
        }
        else if (row > 0 && row < _collectRow)
        {
            cell.heroesCardPrefab.GetComponent<GridLayoutGroup>().cellSize = new Vector2(200, 250);
        }
        else if (row == _collectRow && _uncollectRow != 0)
        {
            cell.titletext.text = APIGame.LOC_TEXT("HEROES_VIEW_005");
            cell.tipText.text = APIGame.LOC_TEXT("SITE_TEXT_23");
            cell.tipText.gameObject.GetComponent<LayoutElement>().minHeight = 30;
            cell.titleImage.gameObject.SetActive(true);
            cell.heroesCardPrefab.GetComponent<GridLayoutGroup>().cellSize = new Vector2(200, 220);
            cell.GetComponent<VerticalLayoutGroup>().spacing = 10;
        }
        else if (row == _collectRow + _uncollectRow)
        {
            cell.titletext.text = APIGame.LOC_TEXT("SITE_TEXT_24");
            cell.titleImage.gameObject.SetActive(true);
            cell.heroesCardPrefab.GetComponent<GridLayoutGroup>().cellSize = new Vector2(200, 220);
            cell.GetComponent<VerticalLayoutGroup>().spacing = 10;
        }
        else
        {
            cell.heroesCardPrefab.GetComponent<GridLayoutGroup>().cellSize = new Vector2(200, 220);
        }

        cell.name = "heroesCard" + row;

        RefreshHeroesCardCell(GetHeroCardVoByRow(row), cell);

        // Called after the header and grid sizes change so the table can update this row's size.
        tableView.NotifyCellDimensionsChanged(row);

        return cell;
    }

    #endregion

    #region View Function

    public override void OnBackKeyHandler()
    {
        // Back is ignored while the guide sequence runs.
        if (_inGuide)
            return;

        base.OnBackKeyHandler();
    }

    void Update()
    {
        // Releasing Z clears and saves the intro flag, so the guide plays again on the next enter.
        if (Input.GetKeyUp(KeyCode.Z))
        {
            GameData.actor.actorStatus.hasShowHeroesViewIntro = false;
            GameData.actor.actorStatus.Refresh();
        }
    }

    #endregion

    #region Guide Function

    private void ShowGuide()
    {
        // Sequence: jump to the bottom, wait 1 second, scroll to the top over 3 seconds, wait 1
        // second, then show TalkView 2511 with a one-time listener that reopens raycasts. _inGuide
        // clears right after the talk view is requested.
        _inGuide = true;
        _scrollView.verticalNormalizedPosition = 0;
        var seqence = DOTween.Sequence();
        seqence.AppendInterval(1);
        seqence.Append(_scrollView.DOVerticalNormalizedPos(1, 3));
        seqence.AppendInterval(1);
        seqence.AppendCallback(() => {
            SuperFunction.SuperFunctionCallBack0 talkViewhasShowEvent = (_index) =>
            {
                SuperGraphicRaycast.SetIsOpen(true, "aa");
            };
            SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "talkViewShow", talkViewhasShowEvent);
            APIGame.viewManager.ShowView<TalkView>(2511);
        });
        seqence.AppendCallback(()=> {
            _inGuide = false;
        });
    }

    #endregion
}
