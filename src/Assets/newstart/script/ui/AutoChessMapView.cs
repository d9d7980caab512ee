/*
 * Runs a modal auto-chess guide dialog with a row of tags. The first tag shows a scrollable rules
 * text, and each other tag lists cards of one rarity, five per row, in a table. Init groups each
 * tag's cards by star into _heroDict. The tag handlers swap _curShowHeroDatas, which the table
 * data-source methods at the end read. Tapping a card slides the map aside and slides in either
 * the hero panel (attributes, skills, formulas, star navigation) or the king panel, with _openIng
 * and _backIng guarding against repeated taps. InitComments must run before Init reads _tagObjs,
 * and OnExit's Reset clears the selection and cancels any pending slide timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

using Object = UnityEngine.Object;

public class AutoChessMapView : BigDialog, ITableViewDataSource
{
    /// <summary>
    /// 界面资源名.
    /// </summary>
    public const string UI_RES_NAME = "AutoGameMapPanel";
    private ScrollRect _scrollRect;
    private UIButton _closeBtn;
    /// <summary>
    /// 关闭英雄详细面板按钮
    /// </summary>
    private UIButton _closeHeroDetailBtn;
    /// <summary>
    /// 关闭(国王)英雄详细面板按钮
    /// </summary>
    private UIButton _closeHeroDetailKingBtn;
    private GameObject _heroDetailRoot;
    private GameObject _heroDetailKingRoot;
    private GameObject _mapRoot;
    private GameObject _heroesCardItemObj;
    private GameObject[] _tagObjs;
    /// <summary>
    /// Last tag the user selected. Formula navigation does not change it, so OnHeroDetailBack
    /// restores _curTagObj from it. Reset does not clear it either, so Refresh reopens the same tag
    /// on the next visit.
    /// </summary>
    private GameObject _joinDetailTagObj;
    /// <summary>
    /// Maps each card tag (tag indices 1 to 5) to its cards grouped by star. Tags 1 to 4 hold the
    /// rarity equal to their index, and tag 5 holds rarity 6.
    /// </summary>
    private readonly Dictionary<GameObject, Dictionary<int, List<MahjongCard>>> _heroDict = new Dictionary<GameObject, Dictionary<int, List<MahjongCard>>>();
    /// <summary>
    /// Tag whose star groups drive the detail panel's left/right navigation. A formula material
    /// click can point it at a different tag from the one selected.
    /// </summary>
    private GameObject _curTagObj;
    private GameObject _curShowHeroDetailObj;
    private List<MahjongCard> _curShowHeroDatas;
    /// <summary>
    /// Cards per table row, kept as a float so the division in GetNumberOfRowsForTableView is not
    /// integer division.
    /// </summary>
    private float lineCount = 5;
    private ITableViewDataSource _tableViewDataSourceImplementation;
    private TableView _tableView;
    private HeroesCardItem _heroesCardItem;
    private GameObject _attributeContent;
    private GameObject _skillContent;
    private AttributeItem _attrItem;
    private Dictionary<int, AttributeItem> _attrItems = new Dictionary<int, AttributeItem>();
    private Dictionary<int, float> _attributes;
    private SkillIcon _skillIcon;
    private Dictionary<int, SkillIcon> _skillIcons = new Dictionary<int, SkillIcon>();
    private GameObject _cardObj;
    private UIText _pokeNumText;
    private UIText _nameText;
    private Image _headImg;
    private Image _frameImg;
    private Image _levelImg;
    private UIButton _leftBtn;
    private UIButton _rightBtn;
    private UIButton _downBtn;
    private UIButton _topBtn;
    private MahjongCard _curMahjongCard;
    private int _rowCount;
    private Image _cardImg;
    private Image _caseImg;
    private UIText _titleText;
    private UIText _descText;
    private UIText _caseText;
    private UIText _tipText;
    private UIText _getTitleText;
    private UIText _getTipText;
    private UIText _cardnameText;

    private ScrollRect _formulaScrollRect;
    private GameObject _formulaCell;
    private List<GameObject> _formulaCells;
    /// <summary>
    /// Material items for each formula cell, created the first time a cell is refreshed and reused
    /// afterwards.
    /// </summary>
    private Dictionary<GameObject, List<AutoChessMaterialCardItem>> _formulaCessMaterials;
    private UIText _formulaTitleText;
    private UIText _formulaTipText;
    private GameObject _infoTagObj;
    /// <summary>
    /// Start positions captured in InitComments after the detail panels are moved off-screen.
    /// OnEnter restores them, undoing any slide left over from a previous visit.
    /// </summary>
    private Vector3 _heroDetailRootPos;
    private Vector3 _heroDetailKingRootPos;
    private Vector3 _mapRootPos;
    private int _formulaCount;
    /// <summary>
    /// Id of the delay queued before a slide animation, or -1 when nothing is pending.
    /// </summary>
    private long _timerId = -1;
    private float _scrollHeight;
    /// <summary>
    /// True from a card tap until OnHeroDetailBack runs; it blocks opening a second panel and tells
    /// OnBackKeyHandler to close the panel instead of the dialog.
    /// </summary>
    private bool _openIng;
    /// <summary>
    /// Blocks repeated back taps until the map's slide-back tween completes.
    /// </summary>
    private bool _backIng;
    private ScrollRect _ruleScrollRect;
    private DescriptionComponent _rulesComponent;
    /// <summary>
    /// Width of the front canvas, used both as the detail panels' off-screen x position and as the
    /// slide distance.
    /// </summary>
    private float _screenWidth;
    private GameObject _redTipAnimation;
    private AutoChessViewModel _viewModel;

    public AutoChessMapView()
    {

    }

    public override void Init()
    {
        base.Init();

        this.viewParams.viewType = ViewType.MODAL_DIALOG_BIG;

        this._formulaCells = new List<GameObject>();

        this._formulaCessMaterials = new Dictionary<GameObject, List<AutoChessMaterialCardItem>>();

        // Must run first: it fills _tagObjs, which the lines below index.
        this.InitComments();

        // Tag 0 is the rules/info tag and has no entry in _heroDict.
        this._infoTagObj = this._tagObjs[0];

        this._heroDict.Add(this._tagObjs[1], this.GetDataDicts(1));
        this._heroDict.Add(this._tagObjs[2], this.GetDataDicts(2));
        this._heroDict.Add(this._tagObjs[3], this.GetDataDicts(3));
        this._heroDict.Add(this._tagObjs[4], this.GetDataDicts(4));
        // The fifth card tag skips rarity 5 and loads rarity 6; KingDispose recognises this tag's
        // list by rarity 6.
        this._heroDict.Add(this._tagObjs[5], this.GetDataDicts(6));

    }

    /// <summary>
    /// Groups cards of one rarity by star, adding keys in the order stars are first seen. Example:
    /// cards with stars 1, 1, 2 give {1: two cards, 2: one card}.
    /// </summary>
    private Dictionary<int, List<MahjongCard>> GetDataDicts(int rarity)
    {
        var dict = new Dictionary<int, List<MahjongCard>>();
        List<MahjongCard> heros = DataHelper.GetMahjongCards(rarity, 0);
        heros.ForEach(x =>
        {
            if (!dict.ContainsKey(x.star))
            {
                dict.Add(x.star, new List<MahjongCard>());
            }

            dict[x.star].Add(x);
        });
        return dict;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Puts the panels back off-screen and the map in place, in case the dialog was left with a
        // panel slid in.
        _heroDetailRoot.transform.localPosition = _heroDetailRootPos;
        _heroDetailKingRoot.transform.localPosition = _heroDetailKingRootPos;
        _mapRoot.transform.localPosition = _mapRootPos;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);

        // Selects the initial tag before the rules text is set and the view model is fetched.
        Refresh();

        UpdateLocal(APIGame.LOC_TEXT_N("AUTOCHESS_35"));

        _viewModel = APIGame.viewModelManager.autoChessViewModel;
    }

    public override void AddListener()
    {
        base.AddListener();

        // Tag buttons are wired through TagsListener; RemoveListener undoes every registration
        // made here.
        TagsListener(false);

        UIEventTrigger.Get(this._closeBtn).onClick = Close;
        UIEventTrigger.Get(_closeHeroDetailBtn).onClick = OnHeroDetailBack;
        UIEventTrigger.Get(_closeHeroDetailKingBtn).onClick = OnHeroDetailBack;
        UIEventTrigger.Get(_leftBtn).onClick = OnHeroDetailLeft;
        UIEventTrigger.Get(_rightBtn).onClick = OnHeroDetailRight;
        UIEventTrigger.Get(_downBtn).onClick = OnHeroDetailDown;
        UIEventTrigger.Get(_topBtn).onClick = OnHeroDetailTop;

        this._formulaScrollRect.onValueChanged.AddListener(DragScrollRect);

        superFunction.SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "AUTOCHESS_PREPARING_TIMEOUT", ShowTimeOutEffect);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        TagsListener(true);

        UIEventTrigger.Get(this._closeBtn).onClick = null;
        UIEventTrigger.Get(_closeHeroDetailBtn).onClick = null;
        UIEventTrigger.Get(_closeHeroDetailKingBtn).onClick = null;
        UIEventTrigger.Get(_leftBtn).onClick = null;
        UIEventTrigger.Get(_rightBtn).onClick = null;
        UIEventTrigger.Get(_downBtn).onClick = null;
        UIEventTrigger.Get(_topBtn).onClick = null;

        this._formulaScrollRect.onValueChanged.RemoveListener(DragScrollRect);

        superFunction.SuperFunction.Instance.RemoveEventListener<bool>(APIGame.Instance().gameObject, "AUTOCHESS_PREPARING_TIMEOUT", ShowTimeOutEffect);
    }

    /// <summary>
    /// Only the flag is used: the red tip animation is shown or hidden with it, and index is
    /// ignored.
    /// </summary>
    private void ShowTimeOutEffect(int index, bool bShow)
    {
        _redTipAnimation.SetActive(bShow);
    }

    public override void OnExit()
    {
        base.OnExit();
        Reset();
    }


    /// <summary>
    /// Clears the per-visit selection and flags but leaves _joinDetailTagObj, which Refresh uses to
    /// reopen the last tag.
    /// </summary>
    private void Reset()
    {
        _curTagObj = null;
        _curShowHeroDatas = null;
        _curMahjongCard = null;
        // Resets the table's data source; GetNumberOfRowsForTableView returns 0 rows while
        // _curShowHeroDatas is null.
        _tableView.dataSource = this;
        _openIng = false;
        _backIng = false;
        // Cancels a slide queued by ShowHeroDetailAnimation that is still in its 0.1 second delay
        // when the dialog exits.
        if (_timerId != -1)
        {
            Utils.ClearTimeout(_timerId);
            _timerId = -1;
        }

        _redTipAnimation.SetActive(false);
    }

    private void InitComments()
    {
        _screenWidth = ((RectTransform)BaseView.FrontUiCanvas.GetComponent<RectTransform>()).GetWidth();

        this._closeBtn = this.uiComponents.buttons[0] as UIButton;


        // The tag buttons come from a nested UIComponents, not from this view's own list.
        this._tagObjs = this.uiComponents.objs[0].GetComponent<UIComponents>().objs;

        this._heroesCardItemObj = this.uiComponents.objs[1];
        _heroesCardItem = this._heroesCardItemObj.AddComponent<HeroesCardItem>();

        _heroDetailRoot = this.uiComponents.objs[2];
        // Both detail panels start one screen width to the right, outside the visible area; a
        // slide by -_screenWidth brings them to x = 0.
        _heroDetailRoot.transform.localPosition = new Vector3(_screenWidth, 0, 0);

        _heroDetailKingRoot = this.uiComponents.objs[3];
        _heroDetailKingRoot.transform.localPosition = new Vector3(_screenWidth, 0, 0);

        _mapRoot = this.uiComponents.objs[4];

        this._scrollRect = this.uiComponents.scrollRects[0];

        // Reuses a TableView already on the scroll rect, or adds one.
        this._tableView = ((MonoBehaviour)this._scrollRect).GetComponent<TableView>();
        if (this._tableView == null)
            this._tableView = ((MonoBehaviour)this._scrollRect).gameObject.AddComponent<TableView>();
        _scrollHeight = ((RectTransform)_scrollRect.GetComponent<RectTransform>()).GetHeight();

        _ruleScrollRect = this.uiComponents.scrollRects[1];
        this._rulesComponent = ((Component)_ruleScrollRect.content)
            .gameObject.AddComponent<DescriptionComponent>();
        
        // Recorded after the off-screen moves above, so OnEnter restores the hidden layout.
        _heroDetailRootPos = _heroDetailRoot.transform.localPosition;
        _heroDetailKingRootPos = _heroDetailKingRoot.transform.localPosition;
        _mapRootPos = _mapRoot.transform.localPosition;

        // Both helpers look up children by fixed indices in the panels' UIComponents, so changing
        // the prefab order breaks them.
        InitCommentsDetail();
        InitCommentsDetailKing();

        _redTipAnimation = uiComponents.objs[5];
    }

    private void InitCommentsDetail()
    {

        UIComponents heroDetailComps = _heroDetailRoot.GetComponent<UIComponents>();
        _closeHeroDetailBtn = heroDetailComps.buttons[0] as UIButton;

        _leftBtn = heroDetailComps.buttons[1] as UIButton;
        _rightBtn = heroDetailComps.buttons[2] as UIButton;

        _downBtn = heroDetailComps.buttons[3] as UIButton;
        _topBtn = heroDetailComps.buttons[4] as UIButton;

        this._attributeContent = heroDetailComps.objs[0];

        this._skillContent = heroDetailComps.objs[1];

        this._attrItem = heroDetailComps.objs[2].AddComponent<AttributeItem>();
        this._skillIcon = heroDetailComps.objs[3].AddComponent<SkillIcon>();
        _cardObj = heroDetailComps.objs[4];

        UIComponents cardComps = _cardObj.GetComponent<UIComponents>();
        _pokeNumText = cardComps.texts[0] as UIText;
        _nameText = cardComps.texts[1] as UIText;
        _headImg = cardComps.images[0];
        _frameImg = cardComps.images[1];
        _levelImg = cardComps.images[2];

        _formulaScrollRect = heroDetailComps.scrollRects[0];
        _formulaCell = heroDetailComps.objs[5];
        _formulaCell.SetActive(false);
        _formulaTitleText = heroDetailComps.texts[0] as UIText;
        _formulaTipText = heroDetailComps.texts[1] as UIText;
    }

    private void InitCommentsDetailKing()
    {
        UIComponents heroDetailComps = _heroDetailKingRoot.GetComponent<UIComponents>();
        _closeHeroDetailKingBtn = heroDetailComps.buttons[0] as UIButton;
        
        _titleText = heroDetailComps.texts[0] as UIText;
        _descText = heroDetailComps.texts[1] as UIText;
        _caseText = heroDetailComps.texts[2] as UIText;
        _tipText = heroDetailComps.texts[3] as UIText;
        _getTitleText = heroDetailComps.texts[4] as UIText;
        _getTipText = heroDetailComps.texts[5] as UIText;
        _cardnameText = heroDetailComps.texts[6] as UIText;
        _cardImg = heroDetailComps.images[0];
        _caseImg = heroDetailComps.images[1];
    }

    private void Refresh()
    {
        // Falls back to the rules tag on first open, when the last tag was the rules tag, or while
        // AutoChessViewModel.GUIDE_TAG is set; otherwise it reopens the last card tag.
        if (this._joinDetailTagObj == this._infoTagObj
            ||this._joinDetailTagObj == null
            || AutoChessViewModel.GUIDE_TAG)
        {
            OnInfoTagClick(this._infoTagObj);
        }
        else
        {
            OnTagClick(this._joinDetailTagObj);

        }

    }

    #region 英雄详细信息

    /// <summary>
    /// 显示英雄界面
    /// </summary>
    private void ShowHeroDetailUI()
    {
        _formulaTitleText.text = APIGame.LOC_TEXT("AUTOCHESS_07");
        _formulaTipText.text = APIGame.LOC_TEXT("AUTOCHESS_08");
        // Fills the formula list first, then shows the star arrows based on the current tag's star
        // groups.
        ShowCombinableFormula();
        _leftBtn.gameObject.SetActive(IsActiveLeft());
        _rightBtn.gameObject.SetActive(IsActiveRight());
        _pokeNumText.text = _curMahjongCard.pokeNumber;
        _nameText.text = _curMahjongCard.name;
        _nameText.StyleType = _curMahjongCard.nameTextStyleDetail;
        UIUtils.SetSprite(_headImg, _curMahjongCard.resource.icon);
        UIUtils.SetSprite(_frameImg, _curMahjongCard.frameImg1);
        UIUtils.SetSprite(_levelImg, _curMahjongCard.levelImg);
        SetHeroAttribute(_curMahjongCard.monsterId);
        SetHeroSkill(_curMahjongCard.monsterId);
        _heroDetailRoot.SetActive(true);
    }

    /// <summary>
    /// 设置属性
    /// </summary>
    private void SetHeroAttribute(int monsterId)
    {
        // Reads the monster's attributes and lists them in key order, reusing pooled copies of the
        // _attrItem template.
        Monster monsterVO = DataHelper.GetMonster(monsterId);

        this._attributes = monsterVO.GetAttributes();

        // Rebuilds the dictionary so it is enumerated in ascending key order.
        _attributes = _attributes.OrderBy(p => p.Key).ToDictionary(p => p.Key, o => o.Value);

        _attrItems.Clear();
        GameObjectPool.ClearObject(_attrItem.gameObject);

        foreach (var kv in this._attributes)
        {
            // Attributes with value 0 are skipped, except keys 21 to 26, which are listed even at
            // 0. Example: key 5 with value 0 is hidden, while key 22 with value 0 shows "0".
            if(kv.Value == 0 &&(kv.Key != 23  && kv.Key != 24 && kv.Key != 21 && kv.Key != 22 && kv.Key != 25 && kv.Key != 26))
            {
                continue;
            }

            MercenaryAttribute attribute = DataHelper.GetMercenaryAttribute(kv.Key);

            GameObject obj = GameObjectPool.GetObject(_attrItem.gameObject).obj;
            obj.SetActive(true);
            AttributeItem item = obj.GetComponent<AttributeItem>();
            item.InitComponent();
            item.setAttribute(attribute, kv.Value.ToString());
            item.transform.SetParent(_attributeContent.transform, false);
            _attrItems.Add(kv.Key, item);
        }
        // Moves the template itself back under the view and hides it after the copies are made, so
        // it never appears in the attribute list.
        _attrItem.transform.SetParent(this.transform);
        _attrItem.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置技能
    /// </summary>
    private void SetHeroSkill(int monsterId)
    {
        // Builds one pooled SkillIcon per skill, keyed by the skill dictionary's keys, in the same
        // way as the attributes.
        _skillIcons.Clear();
        Monster monsterVO = DataHelper.GetMonster(monsterId);

        Dictionary<int, Skill> skillDic = monsterVO.GetSkillDic();


        GameObjectPool.ClearObject(_skillIcon.gameObject);

        foreach (var kv in skillDic)
        {
            GameObject obj = GameObjectPool.GetObject(_skillIcon.gameObject).obj;
            obj.SetActive(true);
            SkillIcon item = obj.GetComponent<SkillIcon>();
            item.InitComponent();
            item.transform.SetParent(_skillContent.transform, false);
            item.SetSkillIcon(kv.Value);

            _skillIcons.Add(kv.Key, item);
        }
        _skillIcon.transform.SetParent(this.transform);
        _skillIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// 检测英雄合成左边按钮显示
    /// </summary>
    /// <returns></returns>
    private bool IsActiveLeft()
    {
        // The loop repeats the same test, so the result is whether the current tag has a star - 1
        // group; an empty dictionary gives false. Example: a 2-star card checks key 1.
        var star = _curMahjongCard.star - 1;
        for (int i = 0; i < _heroDict[_curTagObj].Count; i++)
        {
            if (_heroDict[_curTagObj].ContainsKey(star))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 检测英雄合成右边按钮显示
    /// </summary>
    /// <returns></returns>
    private bool IsActiveRight()
    {
        // Same test as IsActiveLeft for star + 1. Example: a 3-star card shows the right arrow
        // only if a 4-star group exists.
        var star = _curMahjongCard.star + 1;
        for (int i = 0; i < _heroDict[_curTagObj].Count; i++)
        {
            if (_heroDict[_curTagObj].ContainsKey(star))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 显示可合成公式
    /// </summary>
    private void ShowCombinableFormula()
    {
        List<MahjongFormula> formulaMaterials = DataHelper.GetMahjongFormulas(_curMahjongCard.id);

        // Stored for IsShowMoreFormulaArrow and DragScrollRect.
        _formulaCount = formulaMaterials.Count;

        // The title and tip act as the empty-state message, so they are visible only when the card
        // has no formulas.
        if (formulaMaterials.Count > 0)
        {
            _formulaTitleText.gameObject.SetActive(false);
            _formulaTipText.gameObject.SetActive(false);
        }
        else
        {
            _formulaTitleText.gameObject.SetActive(true);
            _formulaTipText.gameObject.SetActive(true);
        }

        // The down arrow starts visible only with three or more formulas; the top arrow always
        // starts hidden until the list is scrolled.
        _downBtn.gameObject.SetActive(IsShowMoreFormulaArrow());
        _topBtn.gameObject.SetActive(false);
        // Cells are pooled: all are hidden, extra ones are instantiated only when needed, and the
        // first formulaMaterials.Count are refreshed. Example: 5 existing cells and 2 formulas
        // leave cells 2 to 4 hidden.
        _formulaCells.ForEach(x =>
        {
            x.SetActive(false);
        });

        for (int i = 0; i < formulaMaterials.Count; i++)
        {
            if (_formulaCells.Count <= i)
            {
                _formulaCells.Add(GameObject.Instantiate(_formulaCell, _formulaScrollRect.content));
            }

            RefreshCell(_formulaCells[i], formulaMaterials[i]);
        }
    }

    /// <summary>
    /// 点击英雄切换面板中，合成公式中的模块
    /// </summary>
    /// <param name="vo"></param>
    private void OnMatricesCardItemClick(MahjongCard vo)
    {
        _curMahjongCard = vo;


        // Searches every tag for a card with the clicked id, so the arrows follow that card's
        // rarity. With no break, the last matching tag wins; with no match, _curTagObj stays
        // unchanged.
        foreach (GameObject item in _heroDict.Keys)
        {
            foreach (var heroData in _heroDict[item])
            {
                foreach (var card in heroData.Value)
                {
                    if (vo.id == card.id)
                    {
                        _curTagObj = item;
                    }
                }
            }

        }
        ShowHeroDetailUI();
    }

    private void RefreshCell(GameObject cell, MahjongFormula vo)
    {

        UIComponents comps = cell.GetComponent<UIComponents>();

        GameObject matricesObj = comps.objs[0];

        // On a cell's first use, its template child objs[0] becomes the first material item, and
        // more copies are cloned beside it as needed.
        if (!_formulaCessMaterials.ContainsKey(cell))
        {
            _formulaCessMaterials.Add(cell, new List<AutoChessMaterialCardItem>());
            _formulaCessMaterials[cell].Add(matricesObj.AddComponent<AutoChessMaterialCardItem>().Init(OnMatricesCardItemClick));

        }

        comps.texts[0].text = APIGame.LOC_TEXT("AUTOCHESS_07");

        // Deactivates all material items first; only the first matrices.Count items are refreshed
        // below.
        _formulaCessMaterials[cell].ForEach(x =>
        {
            x.gameObject.SetActive(false);
        });

        List<MahjongFormulaMatrix> matrices = DataHelper.GetMahjongFormulaMatrices(vo.id);

        for (int j = 0; j < matrices.Count; j++)
        {
            if (_formulaCessMaterials[cell].Count <= j)
            {
                _formulaCessMaterials[cell].Add(GameObject.Instantiate(matricesObj, matricesObj.transform.parent).AddComponent<AutoChessMaterialCardItem>().Init(OnMatricesCardItemClick));
            }

            // The second argument is false only for the first material (j = 0).
            _formulaCessMaterials[cell][j].Refresh(matrices[j].mahjongCard, j != 0);
        }

        cell.SetActive(true);
    }

    #endregion

    #region 小王，大王明细
    /// <summary>
    /// 显示小王或者大王UI
    /// </summary>
    private void ShowHeroDetailKingUI()
    {
        UIUtils.SetSprite(_cardImg, _curMahjongCard.resource.icon);
        _cardnameText.text = _curMahjongCard.name;
        _caseText.text = APIGame.LOC_TEXT("AUTOCHESS_05");
        _tipText.text = APIGame.LOC_TEXT("AUTOCHESS_06");
        _getTitleText.text = APIGame.LOC_TEXT("AUTOCHESS_07");
        _getTipText.text = APIGame.LOC_TEXT("AUTOCHESS_08");
        _titleText.text = APIGame.LOC_TEXT("AUTOCHESS_27");

        // Only small and big kings set the description and case image; any other card keeps
        // whatever these showed before.
        if (_curMahjongCard.bSmallKing)
        {
            _descText.text = APIGame.LOC_TEXT_N("AUTOCHESS_28");
            UIUtils.SetSprite(_caseImg, "auto_case_blackJoker");
        }
        else if (_curMahjongCard.bBigKing)
        {
            _descText.text = APIGame.LOC_TEXT_N("AUTOCHESS_29");
            UIUtils.SetSprite(_caseImg, "auto_case_redJoker");
        }

        _heroDetailKingRoot.SetActive(true);
    }
    #endregion


    private void OnHeroCardClickCallBack(MahjongCard mahjongCard)
    {

        // Ignores taps while a panel is already open or opening.
        if (_openIng)
        {
            return;
        }

        _openIng = true;

        // Tapping the card already shown returns with _openIng left true and no panel change.
        if (this._curMahjongCard == mahjongCard)
        {
            return;
        }

        this._curMahjongCard = mahjongCard;

        // Type 1 cards open the hero panel; all other types open the king panel.
        if (this._curMahjongCard.type == 1)
        {
            ShowHeroDetailUI();
            ShowHeroDetailAnimation(true, _heroDetailRoot);
        }
        else
        {
            ShowHeroDetailKingUI();
            ShowHeroDetailAnimation(true, _heroDetailKingRoot);
        }
    }

    /// <summary>
    /// 英雄框左边按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnHeroDetailLeft(GameObject go)
    {
        // Moves to the card with the same pokeNumber one star lower; the left button is shown only
        // when that star group exists.
        _curMahjongCard = GetCurMahjongCard(_curMahjongCard.star - 1);

        ShowHeroDetailUI();
    }

    /// <summary>
    /// 获取当前合成卡牌
    /// </summary>
    /// <param name="star"></param>
    /// <returns></returns>
    private MahjongCard GetCurMahjongCard(int star)
    {
        // Also replaces _curShowHeroDatas with that star group as a side effect. Find returns null
        // if no card in the group shares the pokeNumber.
        _curShowHeroDatas = _heroDict[_curTagObj][star];
        return _curShowHeroDatas.Find(x => x.pokeNumber == _curMahjongCard.pokeNumber);
    }

    /// <summary>
    /// 英雄框右边按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnHeroDetailRight(GameObject go)
    {
        _curMahjongCard = GetCurMahjongCard(_curMahjongCard.star + 1);

        ShowHeroDetailUI();
    }

    /// <summary>
    /// 英雄框下方向按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnHeroDetailDown(GameObject go)
    {
        // Tweens the formula content's y to one cell height over 0.3 s, scrolling the list up to
        // show lower cells.
        _formulaScrollRect.content.DOAnchorPosY(_formulaCell.GetComponent<RectTransform>().GetHeight(), 0.3f);
    }

    /// <summary>
    /// 英雄框上方向按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnHeroDetailTop(GameObject go)
    {
        _formulaScrollRect.content.DOAnchorPosY(-_formulaCell.GetComponent<RectTransform>().GetHeight(), 0.3f);
    }

    /// <summary>
    /// 是否显示，下三角
    /// </summary>
    /// <returns></returns>
    private bool IsShowMoreFormulaArrow()
    {
        // Three or more formulas need the arrows.
        return _formulaCount >= 3;
    }

    /// <summary>
    /// 拖动合成rect, 刷新向上下三角
    /// </summary>
    /// <param name="val"></param>
    private void DragScrollRect(Vector2 val)
    {
        // The ScrollRect's normalized y is 1 at the top and 0 at the bottom. The down arrow shows
        // near the top (>= 0.9), the top arrow near the bottom (<= 0.1), and both hide in between.
        if (IsShowMoreFormulaArrow())
        {
            _downBtn.gameObject.SetActive(val.y >= 0.9f);
            _topBtn.gameObject.SetActive(val.y <= 0.1f);
        }
        else
        {
            _downBtn.gameObject.SetActive(false);
            _topBtn.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    private void OnHeroDetailBack(GameObject go)
    {
        if (_backIng)
        {
            return;
        }

        // _backIng is cleared only by the map tween's completion in ShowHeroDetailAnimation.
        _backIng = true;
        _openIng = false;

        ShowHeroDetailAnimation(false, _curShowHeroDetailObj);
        _curMahjongCard = null;
        // Undoes any tag change made by OnMatricesCardItemClick.
        _curTagObj = _joinDetailTagObj;
    }

    private void TagsListener(bool remove)
    {
        // Tag 0 opens the rules page and every other tag opens a card list; remove = true clears
        // every tag's handler.
        for (int i = 0; i < _tagObjs.Length; i++)
        {
            if (remove)
            {
                UIEventTrigger.Get(_tagObjs[i].GetComponent<UIButton>()).onClick = null;

                continue;
            }

            if (i == 0)
            {
                UIEventTrigger.Get(_tagObjs[i].GetComponent<UIButton>()).onClick = OnInfoTagClick;
            }
            else
            {
                UIEventTrigger.Get(_tagObjs[i].GetComponent<UIButton>()).onClick = OnTagClick;
            }
        }
 
    }

    private void OnTagClick(GameObject go)
    {
        if (_joinDetailTagObj != null)
        {
            // Restores the previously selected tag's unselected look before switching.
            TagChangeUI(_joinDetailTagObj, false);
        }
        _curTagObj = go;
        _joinDetailTagObj = go;
        
        this._ruleScrollRect.gameObject.SetActive(false);

        // Takes the first star group's cards. If the tag has no cards, FirstOrDefault gives a
        // default pair whose Value is null, and the table shows 0 rows.
        this._curShowHeroDatas = _heroDict[_joinDetailTagObj].FirstOrDefault().Value;
        
        this.KingDispose();

        // Set again after _curShowHeroDatas changes, since every row count and cell is read from
        // that list.
        this._tableView.dataSource = this;

        TagChangeUI(_joinDetailTagObj, true);

    }

    /// <summary>
    /// 处理王牌
    /// </summary>
    private void KingDispose()
    {
        // For the rarity 6 tag, the single star group is replaced with all rarity 6 cards when the
        // counts differ. Example: two cards in different star groups give a first group of 1 card,
        // which becomes a list of 2.
        if (!Utils.IsEmpty(_curShowHeroDatas) && _curShowHeroDatas[0].rarity == 6)
        {
            List<MahjongCard> cards = DataHelper.GetMahjongCards(_curShowHeroDatas[0].rarity, 0);
            if (_curShowHeroDatas.Count != cards.Count)
            {
                _curShowHeroDatas = DataHelper.GetMahjongCards(_curShowHeroDatas[0].rarity, 0);
            }
        }
    }

    /// <summary>
    /// 切换到游戏信息
    /// </summary>
    /// <param name="go"></param>
    private void OnInfoTagClick(GameObject go)
    {
        if (_joinDetailTagObj != null)
        {
            TagChangeUI(_joinDetailTagObj, false);
        }

        _curTagObj = go;
        _joinDetailTagObj = go;


        this._ruleScrollRect.gameObject.SetActive(true);
        // A null list makes the table report zero rows while the rules are shown.
        this._curShowHeroDatas = null;
        this._tableView.dataSource = this;

        TagChangeUI(_joinDetailTagObj, true);

    }
    #region 比赛规则
    private void UpdateLocal(string rule)
    {
        _rulesComponent.description = rule;
    }

    #endregion

    /// <summary>
    /// A selected tag gets sprite auto_tag_02 with child 0 shown and child 1 hidden; an unselected
    /// tag gets the reverse. A null obj is ignored.
    /// </summary>
    private void TagChangeUI(GameObject obj, bool bSelect)
    {

        if (obj == null)
        {
            return;
        }

        if (bSelect)
        {
            UIUtils.SetSprite(obj.GetComponent<Image>(), "auto_tag_02");
            obj.transform.GetChild(0).gameObject.SetActive(true);
            obj.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            UIUtils.SetSprite(obj.GetComponent<Image>(), "auto_tag_01");
            obj.transform.GetChild(0).gameObject.SetActive(false);
            obj.transform.GetChild(1).gameObject.SetActive(true);

        }


    }

    private void ShowHeroDetailAnimation(bool bShow, GameObject go)
    {
        // Stored in a field because OnHeroDetailBack passes it back to slide the same panel out.
        _curShowHeroDetailObj = go;

        // Showing moves both the map and the panel left by one screen width; hiding moves them
        // right. Example with width 1080: the panel goes from x 1080 to 0 and back.
        var offsetX = bShow ? -_screenWidth : _screenWidth;
        float duration = 0.5f;

        // The 0.1 s delay runs before both 0.5 s tweens start; the id is cleared when it fires, so
        // Reset only cancels a delay that is still pending.
        _timerId = Utils.SetTimeout(() =>
        {
            _timerId = -1;
            _mapRoot.transform.DOLocalMoveX(_mapRoot.transform.localPosition.x + offsetX, duration).OnComplete(() =>
            {
                if (!bShow)
                {
                    // Re-enables the back button only after the map has fully slid back.
                    _backIng = false;
                }
            });
            _curShowHeroDetailObj.transform.DOLocalMoveX(_curShowHeroDetailObj.transform.localPosition.x + offsetX, duration).OnComplete(() =>
            {
                // Active state is set on completion, so a closing panel stays visible until it has
                // slid off-screen.
                _curShowHeroDetailObj.gameObject.SetActive(bShow);
            });
        }, 0.1f, true);
    }

    /// <summary>
    /// 返回按钮处理
    /// </summary>
    public override void OnBackKeyHandler()
    {
        // While a panel is open, the back key closes the panel instead of the whole dialog.
        if (_openIng)
        {
            OnHeroDetailBack(null);
        }
        else
        {
            this.Close(null);
        }
    }

    public int GetNumberOfRowsForTableView(TableView tableView)
    {

        if (Utils.IsEmpty(this._curShowHeroDatas))
        {
            return 0;
        }

        // Rows = ceil(count / 5). Example: 12 cards give ceil(2.4) = 3 rows.
        this._rowCount = (int)Math.Ceiling(this._curShowHeroDatas.Count / this.lineCount);

        return this._rowCount;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row has the same fixed height of 220.
        return 220;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {

        // Reuses a cell the table has recycled, or clones the template; Init runs only on new
        // clones.
        HeroesCardItem cell = this._tableView.GetReusableCell(this._heroesCardItem.reuseIdentifier) as HeroesCardItem;

        if (cell == null)
        {
            cell = GameObject.Instantiate(this._heroesCardItem);

            cell.Init(this.OnHeroCardClickCallBack, this.lineCount);
        }

        // The last row takes all remaining cards with Skip only, while other rows take exactly 5.
        // Example: with 12 cards, row 2 skips 10 and shows 2.
        if (row == this._rowCount - 1)
        {
            cell.Refresh(this._curShowHeroDatas.Skip((int)(row * this.lineCount)).ToList());
        }
        else
        {
            cell.Refresh(this._curShowHeroDatas.Skip((int)(row * this.lineCount)).Take((int)this.lineCount).ToList());
        }

        return cell;
    }
}
