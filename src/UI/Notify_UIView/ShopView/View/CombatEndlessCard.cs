/*
 * A hero card for the endless combat screen, with portrait, frame, attack type, elite icon and an
 * on-fight marker, bound from the first five UIComponents images. UpdatePrafab sets three sprites
 * and keeps the VO; the grey and fight methods change the look afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class CombatEndlessCard : CustormComponent
{
    public Image heroImage;
    public Image frameImage;

    public Image attackType;

    public Image eliteIcon;

    public Image fightImage;

    public CategoryCardVO carVo;

    protected override void InitComponent()
    {
        heroImage = uiComponents.images[0];
        frameImage = uiComponents.images[1];
        attackType = uiComponents.images[2];
        eliteIcon = uiComponents.images[3];
        fightImage = uiComponents.images[4];
    }

    /// <summary>
    /// Only the portrait, frame and attack type are set here; the elite icon keeps its sprite and
    /// the fight marker is driven by OnFight.
    /// </summary>
    public void UpdatePrafab(CategoryCardVO vo)
    {
        carVo = vo;
        UIUtils.SetSprite(heroImage, carVo.headerImage);
        UIUtils.SetSprite(frameImage, carVo.borderImage);
        UIUtils.SetSprite(attackType, carVo.attackTypeImage);
    }

    public virtual void GreyHeader()
    {
        UIUtils.GreyImage(heroImage);
    }

    /// <summary>
    /// Swaps the frame sprite instead of tinting it, unlike Grey, which tints the frame.
    /// </summary>
    public virtual void GreyBorder()
    {
        UIUtils.SetSprite(frameImage, "hero_card_border_0");
    }


    /// <summary>
    /// Tints four of the images; the fight marker is left as it is.
    /// </summary>
    public virtual void Grey()
    {
        UIUtils.GreyImage(heroImage);
        UIUtils.GreyImage(frameImage);
        UIUtils.GreyImage(attackType);
        UIUtils.GreyImage(eliteIcon);
    }

    public virtual void OnFight(bool isOnFight)
    {
        fightImage.gameObject.SetActive(isOnFight);
    }
}
