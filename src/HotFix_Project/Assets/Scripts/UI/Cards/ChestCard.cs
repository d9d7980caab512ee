/*
 * Shows a chest reward card from a ChestCardVO, either face up with icons and an amount or as a
 * rarity-coloured back. UpdateChestCard keeps the VO in chestCardVO and styles the amount through
 * SetNumTextType.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestCard: StaticalCard {
    public Image attackType;
    public UIText numText;
    public GameObject cardEffectPos;
    public ChestCardVO chestCardVO;

	protected override void InitComponent(){
        base.InitComponent();
		attackType = uiComponents.images[2];
		numText = uiComponents.texts[0] as UIText;
        cardEffectPos = uiComponents.objs[0];
	}

    public void UpdateChestCard(ChestCardVO vo){
        chestCardVO = vo;

        // The attack-type icon appears only when the VO names an image.
        if (vo.attackTypeImage != null)
        {
            attackType.gameObject.SetActive(true);
            UIUtils.SetSprite(attackType, vo.attackTypeImage);
        }
        else
        {
            attackType.gameObject.SetActive(false);
        }
        UIUtils.SetSprite(heroImage, vo.headerImage);
        UIUtils.SetSprite(frameImage, vo.borderImage);
        SetNumTextType(vo);
        numText.gameObject.SetActive(true);

        // Heroes get an 'x' prefix and currencies '+'; any other type keeps whatever text was
        // shown before.
        if (vo.cardType == (int)eCARD_TYPE.TYPE_HERO)
        {
            numText.text = "x" + vo.amount.ToString();
        }
        else if (vo.cardType == (int)eCARD_TYPE.TYPE_CURRENCY)
        {
            numText.text = "+" + vo.amount.ToString();
        }
    }

    public void UpdateChestCardBg(ChestCardVO vo){
        numText.gameObject.SetActive(false);
        attackType.gameObject.SetActive(false);
        // Builds the back sprite name from rarity, so rarity 3 gives 'cardBg_3'; the hero image is
        // left as it was.
        string name = "cardBg_"+vo.rarity;
        UIUtils.SetSprite(frameImage, name);
    }

    private void SetNumTextType(ChestCardVO vo){
        switch(vo.cardType)
        {
        // Gold and Diamond have their own styles, and any other currency keeps its current style;
        // every non-currency type uses Style_BT_12.
        case (int)eCARD_TYPE.TYPE_CURRENCY:
            if (vo.id == (int)eCURRENCY_TYPE.Gold)
            {
                numText.SetStyle(UITextStyleType.Style_BT_37);
            }
            else if (vo.id == (int)eCURRENCY_TYPE.Diamond)
            {
                numText.SetStyle(UITextStyleType.Style_BT_35);
            }
            break;
        case (int)eCARD_TYPE.TYPE_HERO:
            numText.SetStyle(UITextStyleType.Style_BT_12);
            break;
        case (int)eCARD_TYPE.TYPE_ITEM:
            numText.SetStyle(UITextStyleType.Style_BT_12);
            break;
        default:
            numText.SetStyle(UITextStyleType.Style_BT_12);
            break;
        }
    }
}
