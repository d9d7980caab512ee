/*
 * One hero entry in the formation list. InitComponent fetches the widgets from UIComponents by
 * index and adds a click trigger that works inside a scroll rect. Refresh shows the item for a
 * card or hides it for null. SetSelect writes the selection to the card and to the mark alike. A
 * click reaches OnClick only while a card is bound, and the item itself is passed so the owner can
 * read heroCardVo.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 布阵英雄: one hero of the formation's list (its head, border and level), marked when it stands in the formation.
/// </summary>
public class FormationHeroItem : MonoBehaviour
{
    private UIComponents _uiComponents;
    private Image _headImage;
    private Image _boardImage;
    private Text _levelText;
    private GameObject _selectedMark;

    public HeroCardVO heroCardVo { get; set; }

    public Action<FormationHeroItem> OnClick;

    public void InitComponent()
    {
        _uiComponents = GetComponent<UIComponents>();
        _headImage = _uiComponents.images[0];
        _boardImage = _uiComponents.images[1];
        _levelText = _uiComponents.texts[0];
        _selectedMark = _uiComponents.objs[0];
        UIEventTriggerInScrollRect.Get(gameObject).onClick = OnItemClick;
    }

    public void Refresh(HeroCardVO heroCard)
    {
        heroCardVo = heroCard;
        // A null card hides the item, and it stays hidden until a later Refresh passes a card.
        gameObject.SetActive(heroCard != null);
        if (heroCard == null)
        {
            return;
        }
        heroCard.SetIcon(_headImage);
        UIUtils.SetSprite(_boardImage, heroCard.borderImage);
        _levelText.text = heroCard.level.ToString();
        SetSelect(heroCard.isSelected);
    }

    public void SetSelect(bool selected)
    {
        if (heroCardVo != null)
        {
            heroCardVo.isSelected = selected;
        }
        _selectedMark.SetActive(selected);
    }

    private void OnItemClick(GameObject go)
    {
        if (heroCardVo != null && OnClick != null)
        {
            OnClick(this);
        }
    }
}
