/*
 * One row of the mine reward table, showing a rank label, a rank text and a CardAwardBox.
 * Initialize resolves the widgets and builds the award box. UpdatePrefab sets the label, moves the
 * rank text and fills the box from a RankingAwardVO.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using game.views.customComponent;
using superTween;

public class MineAwardCell : TableViewCell
{
    private UIText _rankText;
    private UIText _rankNumText;

    private CardAwardBox _awardBox;
    private GameObject _cardItem;

    private UIComponents _components;

    public MineAwardCell()
    {
    }

    public void Initialize(GameObject go)
    {
        _components = go.GetComponent<UIComponents>();
        InitComponets();
    }

    protected void InitComponets()
    {
        _rankText = _components.texts[0] as UIText;
        _rankNumText = _components.texts[1] as UIText;
        UIUtils.SetFixFontSize(_rankNumText);
        _awardBox = _components.objs[0].AddComponent<CardAwardBox>();
        _awardBox.Initialize();

        _cardItem = _components.objs[1];
        // The card item is moved under the cell and hidden; the award box receives it together
        // with the award data in UpdatePrefab.
        _cardItem.transform.SetParent(transform);
        _cardItem.SetActive(false);
    }

    public void UpdatePrefab(RankingAwardVO challengeAwardVo, string label)
    {
        if (string.IsNullOrEmpty(label))
        {
            _rankText.gameObject.SetActive(false);
			// A duration of 0 moves the rank text at once: to 0 when there is no label, to -18
			// below the label otherwise.
			_rankNumText.rectTransform.DOAnchorPosY(0,0);
        }
        else
        {
            _rankText.gameObject.SetActive(true);
			_rankNumText.rectTransform.DOAnchorPosY(-18,0);
        }
        _rankText.text = label;

        // The rank text is written one frame later through SuperTween.NextFrameCall, so the new
        // value appears a frame after the rest of the row.
        SuperTween.Instance.NextFrameCall(() =>
        {
            _rankNumText.text = challengeAwardVo.ranking;
        });
        _awardBox.UpdateMinePrafab(_cardItem, challengeAwardVo.awardVo);
    }
}
