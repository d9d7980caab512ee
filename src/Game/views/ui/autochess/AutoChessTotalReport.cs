/*
 * End-of-game report for auto chess, shown in two pages. RefreshData reads the status from the
 * view model, and Refresh fills both pages. The first page shows the local player's final rank,
 * plays a win or default sound, and builds 3D models of that player's formation with an info card
 * under each. The second page lists every player's rank and record. Next swaps the pages and Leave
 * reopens auto chess before closing; models and info cards are kept in two dictionaries keyed by
 * card id, which ClearRoleModel empties before each rebuild.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AutoChessTotalReport : BigDialog {
    public const string UI_RES_NAME = "AutoGameTotalReportPanel";

    private GameObject _firstViewObj;

    private GameObject _secondViewObj;

    private UIButton _lookBtn;

    private UIButton _nextBtn;

    private UIButton _leaveBtn;

    private UIText _lookBtnText;

    private UIText _nextBtnText;

    private UIText _firstTitleText;

    private UIText _firstRankText;

    private UIText _rankTitleText;

    private UIText _nameTitleText;

    private UIText _roundTitleText;

    private UIText _winTitleText;

    private UIText _leaveBtnText;

    private GameObject _playRankItemObj;

    /// <summary>
    /// Row objects for the ranking page. Index 0 is the prefab row itself; later entries are clones
    /// under the same parent.
    /// </summary>
    private List<GameObject> _playerInfoItems;

    private Dictionary<int, RoleBase> _roleBasesDic = new Dictionary<int, RoleBase>();

    /// <summary>
    /// Number of formation slots. InitRoleModelPos indexes roleRoots up to this count, so it must
    /// not exceed the six anchors added in InitComments.
    /// </summary>
    private int maxFormation = 6;

    private Dictionary<int, GameObject> _infoDic = new Dictionary<int, GameObject>();

    private List<GameObject> roleRoots = new List<GameObject>();

    private AutoChessStatusVO _autoChessStatusVo;

    private List<float> roleScales = new List<float>();

    private GameObject _roleModelLayer;

    private GameObject _cardInfoUIRoot;

    public AutoChessTotalReport() {
    }

    public override void Init() {
        base.Init();
        viewParams.viewType = ViewType.MODAL_DIALOG_BIG;
        _playerInfoItems = new List<GameObject>();
        InitComments();
    }

    /// <summary>
    /// The first page's UIComponents supply the result texts, buttons, model layer, info-card
    /// template and six slot anchors (objs[2] to objs[7]). The second page supplies the row
    /// template and the column titles.
    /// </summary>
    private void InitComments() {
        _firstViewObj = uiComponents.objs[0];
        _secondViewObj = uiComponents.objs[1];

        var uiComponents1 = _firstViewObj.GetComponent<UIComponents>();
        _nextBtnText = uiComponents1.texts[0] as UIText;
        _firstTitleText = uiComponents1.texts[1] as UIText;
        _firstRankText = uiComponents1.texts[2] as UIText;
        _lookBtnText = uiComponents1.texts[3] as UIText;
        _nextBtn = uiComponents1.buttons[0] as UIButton;
        _lookBtn = uiComponents1.buttons[1] as UIButton;
        var uiComponents2 = _secondViewObj.GetComponent<UIComponents>();
        _playRankItemObj = uiComponents2.objs[0];
        _playerInfoItems.Add(_playRankItemObj);

        _rankTitleText = uiComponents2.texts[0] as UIText;
        _nameTitleText = uiComponents2.texts[1] as UIText;
        _roundTitleText = uiComponents2.texts[2] as UIText;
        _winTitleText = uiComponents2.texts[3] as UIText;
        _leaveBtnText = uiComponents2.texts[4] as UIText;
        _leaveBtn = uiComponents2.buttons[0] as UIButton;
        _roleModelLayer = uiComponents1.objs[0];
        _cardInfoUIRoot = uiComponents1.objs[1];
        roleRoots.Add(uiComponents1.objs[2]);
        roleRoots.Add(uiComponents1.objs[3]);
        roleRoots.Add(uiComponents1.objs[4]);
        roleRoots.Add(uiComponents1.objs[5]);
        roleRoots.Add(uiComponents1.objs[6]);
        roleRoots.Add(uiComponents1.objs[7]);
        InitRoleModelPos();
    }

    public override void AddListener() {
        base.AddListener();
        UIEventTrigger.Get(_lookBtn).onClick = OnLookClick;
        UIEventTrigger.Get(_leaveBtn).onClick = OnLeaveClick;
        UIEventTrigger.Get(_nextBtn).onClick = OnNextClick;
    }

    public override void RemoveListener() {
        base.RemoveListener();
        UIEventTrigger.Get(_lookBtn).onClick = null;
        UIEventTrigger.Get(_leaveBtn).onClick = null;
        UIEventTrigger.Get(_nextBtn).onClick = null;
    }

    /// <summary>
    /// The header bar is hidden while the report is shown and restored in OnExit.
    /// </summary>
    public override void OnEnter() {
        base.OnEnter();
        APIGame.viewManager.GetView<HeaderView>().gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets to the first page and hides all rank rows so the next opening starts from there. The
    /// rows stay in the list for reuse.
    /// </summary>
    public override void OnExit() {
        base.OnExit();
        _firstViewObj.SetActive(true);
        _secondViewObj.SetActive(false);
        _playerInfoItems.ForEach(delegate(GameObject go) { go.SetActive(false); });
        APIGame.viewManager.GetView<HeaderView>().gameObject.SetActive(true);
    }

    public override void RefreshData(object data) {
        base.RefreshData(data);
        _autoChessStatusVo = APIGame.viewModelManager.autoChessViewModel.autoChessStatusVo;
        Refresh();
    }

    private void Refresh() {
        _nextBtnText.text = APIGame.LOC_TEXT("AUTOCHESS_13");
        _rankTitleText.text = APIGame.LOC_TEXT("ARENA_TEXT_26");
        _nameTitleText.text = APIGame.LOC_TEXT("RANK_LIST_001");
        _roundTitleText.text = APIGame.LOC_TEXT("GUILD_EXPEDITION_011");
        _winTitleText.text = APIGame.LOC_TEXT("AUTOCHESS_40");
        _leaveBtnText.text = APIGame.LOC_TEXT("GUILD_MAIN_QUIT");
        // A final rank of 1 picks the win sound and title; any other rank, including 0, takes the
        // default ones.
        if (_autoChessStatusVo.mySelfBattlePlayerVo.finalRank == 1) {
            APIGame.audioManager.PlaySoundFx("autochess_win", "autochess_win");
            _firstTitleText.text = APIGame.LOC_TEXT("AUTOCHESS_10");
        }
        else {
            APIGame.audioManager.PlaySoundFx("autochess_default", "autochess_default");
            _firstTitleText.text = APIGame.LOC_TEXT("AUTOCHESS_11");
        }

        // Formats the local rank against the number of players, for example rank 3 of 8.
        _firstRankText.text = APIGame.LOC_TEXT("AUTOCHESS_12",
            _autoChessStatusVo.mySelfBattlePlayerVo.finalRank,
            _autoChessStatusVo.battle.players.Count);
        ShowFormation();
        // Rows are reused by index, and new ones are cloned only when the list is too short.
        for (var i = 0; i < _autoChessStatusVo.battle.players.Count; i++) {
            if (_playerInfoItems.Count <= i)
                _playerInfoItems.Add(Instantiate(_playRankItemObj, _playRankItemObj.transform.parent));

            RefreshPlayerInfoItem(_playerInfoItems[i], _autoChessStatusVo.battle.players[i]);
        }
    }

    /// <summary>
    /// Old models and info cards are destroyed at once; the new ones are built after a 0.1-second
    /// delay.
    /// </summary>
    private void ShowFormation() {
        ClearRoleModel();
        Utils.SetTimeout(delegate { CreateRoles(); }, 0.1f, true);
    }

    /// <summary>
    /// Both sorts run in place on the player's own formation list, and the last one, by rarity with
    /// the highest first, decides the order. Cards are paired with slot anchors by index and stop
    /// when either list runs out, so at most six models are made.
    /// </summary>
    private void CreateRoles() {
        var formation = _autoChessStatusVo.mySelfBattlePlayerVo.formation;
        formation.Sort(delegate(BattleCardVO x, BattleCardVO y) { return x.star.CompareTo(y.star); });
        formation.Sort(delegate(BattleCardVO x, BattleCardVO y) {
            return -x.mahjongCard.rarity.CompareTo(y.mahjongCard.rarity);
        });
        for (int i = 0, j = 0; i < formation.Count && j < roleRoots.Count; j++, i++)
        {
            var item = formation[i];
            CreateRole(roleRoots[j], item, j);
        }
    }

    /// <summary>
    /// Splits the canvas width, minus 100 units of margin, into maxFormation equal columns and
    /// centres each anchor in its column, starting 50 units in from the left. On iPad the width is
    /// fixed at 1125, so each column is (1125 - 100) / 6 ≈ 170.8 wide. Slot 0 then sits at about
    /// 135.4 and slot 5 at about 989.6.
    /// </summary>
    private void InitRoleModelPos() {
        var width = !APIGame.viewManager.isIpad
            ? ((Component)BaseView.FrontUiCanvas).GetComponent<RectTransform>().sizeDelta.x
            : 1125;

        var wPerItem = (width - 100) / maxFormation;
        for (var i = 0; i < maxFormation; i++) roleRoots[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(wPerItem * 0.5f + i * wPerItem + 50, 0);
    }

    /// <summary>
    /// Destroys every model and info card from the last build and empties both dictionaries, so the
    /// next CreateRoles can add the same card ids again.
    /// </summary>
    public void ClearRoleModel() {

        if (_roleBasesDic != null && _roleBasesDic.Count != 0) {
            foreach (var keyValuePair in _roleBasesDic)
                Destroy(keyValuePair.Value.gameObject);
            _roleBasesDic.Clear();
        }
        if (_infoDic != null && _infoDic.Count != 0)
        {
            foreach (var keyValuePair in _infoDic)
                Destroy(keyValuePair.Value.gameObject);
            _infoDic.Clear();
        }
    }

    /// <summary>
    /// Fills an info-card clone with the card's name, name style, number, level image and rarity
    /// image, then shows it.
    /// </summary>
    private void RefreshRoleInfoUI(GameObject go, BattleCardVO vo) {
        var uiComponents = go.GetComponent<UIComponents>();
        uiComponents.texts[0].text = vo.name;
        (uiComponents.texts[0] as UIText).SetStyle(vo.nameTextStyleReport);
        uiComponents.texts[1].text = vo.pokeNumber;
        uiComponents.images[0].SetSprite(vo.levelImg);
        uiComponents.images[1].SetSprite(vo.rarityTagImg);
        go.SetActive(true);
    }

    /// <summary>
    /// Builds one model from the factory under the model layer, at the anchor's world position. The
    /// depth is -10 for slot 0 and drops by 2 per slot, so slot 5 sits at -20. The model's scale is
    /// the role's reScaleNa doubled, and its health-bar canvas is turned off.
    /// </summary>
    private void CreateRole(GameObject roleRoot, BattleCardVO attackerCard, int index) {
        var resource = attackerCard.mahjongCard.monster.resource;
        var roleObject = ReflectionHelper.CreateInstance<RoleObject>(resource.script);

        //创建战斗单位
        var gameObject = gameObjectFactory.GameObjectFactory.Instance.GetGameObject("RoleBase");
        gameObject.transform.SetParent(_roleModelLayer.transform);
        var pos = roleRoot.transform.position;
        pos.z = -10 - index * 2;
        gameObject.transform.position = pos;

        var roleBase = gameObject.GetComponent<RoleBase>();
        if (roleBase == null)
            roleBase = gameObject.AddComponent<RoleBase>();

        float f = 2;
        roleBase.ModelPos.localScale = Vector3.one * roleObject.reScaleNa * f;
        roleBase.ModelPos.localRotation = Quaternion.identity;

        //不需要血条
        roleBase.canvas.gameObject.SetActive(false);
        // Dictionary.Add throws if two formation cards share an id.
        _roleBasesDic.Add(attackerCard.id, roleBase);
        // Runs once RoleBase.CreateRole finishes. It clones the info-card template and places it
        // at the screen point of the model's bottom centre, using the same canvas-size rule as
        // InitRoleModelPos. It then starts the stand animation and moves the model onto the FontUI
        // layer.
        Action action = delegate
        {

            //下落到角色脚底
            var infoObj = Instantiate(_cardInfoUIRoot.gameObject);
            infoObj.SetActive(true);
            infoObj.transform.SetParent(_roleModelLayer.transform);
            infoObj.transform.localScale = Vector3.one;

            var posObj = BaseView.FrontUiCanvas;
            var size = ((Component)posObj).GetComponent<RectTransform>().sizeDelta;
            if (APIGame.viewManager.isIpad)
            {
                size.x = 1125;
            }

            var uiPos =
                RoleBaseTool.WorldPositionToSizePosition(FrontUICamera, size,
                    roleBase.BottomCenterPoint.position);
            (infoObj.transform as RectTransform).anchoredPosition = uiPos;
            RefreshRoleInfoUI(infoObj, attackerCard);
            _infoDic.Add(attackerCard.id, infoObj);
            roleBase.PlayAnimationByName(Constant.ROLE_ANIMATION_STAND);

            TransfromUtils.SetTransforLayer(gameObject, "FontUI", true);
        };
        roleBase.CreateRole(attackerCard.mahjongCard.monster.resource, action);
    }

    /// <summary>
    /// Marks the local player's row, then shows either the placing or dashes. A positive finalRank
    /// fills the rounds column with wins plus losses, so 5 wins and 2 losses gives 7. Ranks 1 to 3
    /// show a medal sprite instead of the number text, such as auto_report_rank_02 for rank 2. A
    /// rank of 0 or below shows -- in the rank, rounds and record columns.
    /// </summary>
    private void RefreshPlayerInfoItem(GameObject go, BattlePlayerVO vo) {
        var uiComponents = go.GetComponent<UIComponents>();
        uiComponents.images[0].gameObject.SetActive(vo.actorInfo.id == _autoChessStatusVo.actorInfo.id);
        uiComponents.texts[1].text = vo.actorInfo.name;
        uiComponents.images[1].SetSprite(vo.actorInfo.headerImage);
        uiComponents.images[2].SetSprite(vo.actorInfo.borderImage);
        if (vo.finalRank > 0) {
            uiComponents.texts[2].text = (vo.totalWins + vo.totalLosses).ToString();
            uiComponents.texts[3].text = APIGame.LOC_TEXT("AUTOCHESS_41", vo.totalWins, vo.totalLosses);
            if (vo.finalRank <= 3) {
                uiComponents.images[3].SetSprite("auto_report_rank_0" + vo.finalRank);
                uiComponents.images[3].gameObject.SetActive(true);
                uiComponents.texts[0].gameObject.SetActive(false);
            }
            else {
                uiComponents.texts[0].text = vo.finalRank.ToString();
                uiComponents.texts[0].gameObject.SetActive(true);
                uiComponents.images[3].gameObject.SetActive(false);
            }
        }
        else {
            uiComponents.texts[0].text = "--";
            uiComponents.texts[0].gameObject.SetActive(true);
            uiComponents.images[3].gameObject.SetActive(false);
            uiComponents.texts[2].text = "--";
            uiComponents.texts[3].text = "--";
        }

        go.SetActive(true);
    }

    private void OnLookClick(GameObject go) {
    }

    /// <summary>
    /// Reopens auto chess through the view model and closes this report only from that call's
    /// callback.
    /// </summary>
    private void OnLeaveClick(GameObject go) {
        APIGame.viewModelManager.autoChessViewModel.OpenAutoChess(delegate { Close(null); });
    }

    public override void OnBackKeyHandler() {
    }

    /// <summary>
    /// Moves from the result page to the ranking page; OnExit switches back.
    /// </summary>
    private void OnNextClick(GameObject go) {
        _firstViewObj.SetActive(false);
        _secondViewObj.SetActive(true);
    }
}
