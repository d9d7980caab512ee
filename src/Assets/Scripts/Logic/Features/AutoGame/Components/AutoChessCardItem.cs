/*
 * Shows one card in a pooled cell, either a battle card or a mahjong card with a formula id, and
 * reports clicks back to the owner. One of the two Init overloads must run first. Both bind the
 * number text and three images by index, then install a click handler that returns whatever the
 * matching Refresh last stored. The BattleCardVO overload pairs with Refresh(BattleCardVO), and
 * the int overload pairs with Refresh(MahjongCard, int).
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AutoChessCardItem : MonoBehaviour
{
    private UIText _numText;
    private Image _headImg;
    private Image _frameImg;
    private Image _leaveImg;
    private BattleCardVO _battleCardVo;
    private int _formulaId;

    /// <summary>
    /// The indexes must match the prefab's UIComponents lists: text 0 is the number, and images 0,
    /// 1 and 2 are the head, frame and level badge.
    /// </summary>
    void InitBase()
    {
        UIComponents uic = this.gameObject.GetComponent<UIComponents>();
        _numText = uic.texts[0] as UIText;
        _headImg = uic.images[0];
        _frameImg = uic.images[1];
        _leaveImg = uic.images[2];
    }

    public AutoChessCardItem Init(Action<BattleCardVO> callback = null)
    {
        InitBase();
        // Assigning onClick replaces any earlier handler, so if both overloads run, only the last
        // one's callback fires; a null callback makes clicks do nothing.
        UIEventTrigger.Get(gameObject).onClick = delegate(GameObject go)
        {
            if (callback != null)
            {
                callback(_battleCardVo);
            }
        };
        
        return this;
    }

    public AutoChessCardItem Init(Action<int> callback = null)
    {
        InitBase();
        UIEventTrigger.Get(gameObject).onClick = delegate(GameObject go)
        {
            if (callback != null)
            {
                callback(_formulaId);
            }
        };
        
        return this;
    }

    public void Refresh(BattleCardVO vo)
    {
        _battleCardVo = vo;
        _numText.text = vo.pokeNumber;
        UIUtils.SetSprite(_headImg, vo.headImg);
        // A joker shows its head sprite in the frame slot and hides the number, head and level
        // parts. The else branch turns them all back on, so a cell reused after a joker displays
        // normally.
        if (vo.isJoker)
        {
            UIUtils.SetSprite(_frameImg, vo.headImg);
            _numText.gameObject.SetActive(false);
            _headImg.enabled = false;
            _leaveImg.gameObject.SetActive(false);
        }
        else
        {
            UIUtils.SetSprite(_headImg, vo.headImg);
            UIUtils.SetSprite(_frameImg, vo.frameImg);
            UIUtils.SetSprite(_leaveImg, vo.levelImg);
            _numText.gameObject.SetActive(true);
            _headImg.enabled = true;
            _leaveImg.gameObject.SetActive(true);   
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves the visibility of the number, head and level parts as any earlier Refresh set them.
    /// </summary>
    public void Refresh(MahjongCard vo, int formulaId)
    {
        _formulaId = formulaId;
        _numText.text = vo.pokeNumber;
        UIUtils.SetSprite(_headImg, vo.resource.icon);
        UIUtils.SetSprite(_frameImg, vo.frameImg1);
        UIUtils.SetSprite(_leaveImg, vo.levelImg);
        // Naming the object after the card number gives each shown mahjong card a distinct name in
        // the hierarchy.
        gameObject.name = "CardItem_big_" + vo.pokeNumber;
        gameObject.SetActive(true);
    }

}
