/*
 * Tip popup that draws a past formation on a small map. RefreshData expects the tip data to be a
 * Tuple of a site map id and a card list. The id goes to AutoChessFormation.InitFormationData.
 * After the previous cards are cleared, each card's Rotate() result is placed on the map as a
 * defender.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AutoLastFormationTipsView : TipsView {
    public const string UI_RES_NAME = "AutoLastFormationTipsPanel";

    private Image _bgImage;

    private GameObject _formationRoot;

    private Site _site;

    private AutoChessFormation _autoChessFormation;
    private Tuple<int, List<BattleCardVO>> formationData;

    public AutoLastFormationTipsView() {
    }

    public override void Init() {
        base.Init();
        InitComponent();
    }

    private void InitComponent() {
        _bgImage = uiComponents.images[0];
        _formationRoot = uiComponents.objs[0];
        _autoChessFormation = _formationRoot.AddComponent<AutoChessFormation>();
        // The background image's rect gives the tip its size, which GetSize also reads.
        _rectTransform = _bgImage.rectTransform;
    }

    public override void RefreshData(object data) {
        base.RefreshData(data);
        // With no tip data, nothing is refreshed and the previous formation stays.
        if (_tipsData == null) return;

        formationData = _tipsData.data as Tuple<int, List<BattleCardVO>>;

        InitMapData(formationData.First);
        RefreshFormation(formationData.Second);
    }

    private void InitMapData(int siteMapId) {
        if (_site != null && siteMapId == _site.id) return;

        _autoChessFormation.InitFormationData(siteMapId);
    }

    private void RefreshFormation(List<BattleCardVO> cardVos) {
        var ls = new List<BattleCardVO>();
        foreach (var card in cardVos) ls.Add(card.Rotate());

        _autoChessFormation.ClearHeroCard();
        _autoChessFormation.AddDefenderRoleToMap(ls);
    }

    public override Vector2 GetSize() {
        return _bgImage.rectTransform.sizeDelta;
    }

    public override void OnEnter() {
        base.OnEnter();
        SetPosition();
    }
}
