/*
 * Formation hero card that adds a level-up arrow to ActiveCard. UpdatePrafab draws the hero and
 * remembers it for the click callback. It then decides, from the card count and the player's
 * money, whether the arrow is shown and whether it animates.
 */
using UnityEngine;

using UnityEngine.UI;
using System;

public class FormationCard : ActiveCard
{
    //LevelUpImage 英雄升级点亮图片
    protected Image levelUpImage;

    public Action<HeroCardVO> OnClick;
    private HeroCardVO _cardVo;
    /// <summary>
    ///     It is called when components added
    /// </summary>
    protected override void InitComponent()
    {

        this.levelText = this.uiComponents.texts[0] as UIText;
        this.heroImage = this.uiComponents.images[0];
        this.frameImage = this.uiComponents.images[1];
        this.levelBG = this.uiComponents.images[2];
        this.attackTypeImage = this.uiComponents.images[3];

        this.levelUpImage = this.uiComponents.images[4];
        // The handler reads _cardVo at click time, so it reports the card from the latest
        // UpdatePrafab, and it passes null if none has run yet.
        UIEventTrigger.Get(this).onClick = (go) => { if (OnClick != null) { OnClick(_cardVo); } };
    }

    /// <summary>
    ///     Updates the prafab.
    /// </summary>
    /// <param name="cardVO">Hero card data.</param>
    /// 这里的levelBG在编队卡片的上为护盾等级
    /// 且还有读条/切换形象下面的血量等区域都是不需要显示的因此这里先这样做
    /// 副本和编队有矛盾的地方住在这里
    public override void UpdatePrafab(HeroCardVO cardVO)
    {
         //设置头像
        cardVO.SetIcon(this.heroImage);
        _cardVo= cardVO; 
        UIUtils.SetSprite(this.frameImage, cardVO.borderImage);//外框  
        //D:显示英雄的等级
        this.levelText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + cardVO.level;
        //添加远近status  
        UIUtils.SetSprite(this.attackTypeImage, cardVO.attackTypeImage);
        //d:英雄卡片的底框激活
        UIUtils.SetSprite(this.levelBG, cardVO.levelBGImage);
        this.levelBG.gameObject.SetActive(true);//激活图片
        //显示当前英雄的可升级率
        HeroCardVO heroItemVo = cardVO;
        bool allowUpgrade = false;
        bool allowLevelUpFlag = false;
        //--计算是否可升级
        if (heroItemVo.upgradeRequired != null)
        {
            //--1.选中卡所有卡片数必须大等于所需卡片数目
            if (heroItemVo.amount < heroItemVo.upgradeRequired.consume)
            {
                allowUpgrade = false;
            }
            else
            {
                allowUpgrade = true;
                //---2.玩家所持有的资源数必须大等于所需资源数
                if (GameData.actor.CheckMoney(heroItemVo.upgradeRequired.cost))
                {
                    allowLevelUpFlag = true;
                }
                else
                {
                    allowLevelUpFlag = false;
                }
            }
        }
        else
        {//如果已经到达最大等级的时候upgradeRequired==null,此时都不能满足条件
            allowLevelUpFlag = false;
            allowUpgrade = false;
        }
        this.levelUpImage.gameObject.SetActive(allowUpgrade);//能够满足升级数目条件就行激活
        this.SetFormationHeroItemLevelUp(allowLevelUpFlag);
    }
    /// <summary>
    /// 设置是否满足可升级的条件，
    /// </summary>
    /// <param name="allowUpgrade"></param>
    public void SetFormationHeroItemLevelUp(bool allowUpgrade)
    {
        if (allowUpgrade)
        {
            // Needs an Animation component on the arrow image that holds a clip named
            // LevelUpArrow.
            levelUpImage.GetComponent<Animation>().Play("LevelUpArrow");
        }
        else
        {
            levelUpImage.GetComponent<Animation>().Stop();
        }
    }
}
