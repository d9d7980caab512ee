/*
 * Card for stage enemies that adds a boss marker to ActiveCard. UpdatePrafab first un-greys the
 * card and then draws the enemy, and Hide turns the card into an unknown placeholder. Grey and
 * UnGrey also hide or show the level background. BossCard uses Hide for its blank state and Grey
 * for dead bosses.
 */
using UnityEngine;

using UnityEngine.UI;

public class MonsterCard : ActiveCard
{
    public Image bossTagImage;//是否是boss标记

	/// <summary>
	/// 初始化组件
	/// </summary>
     protected override void InitComponent()
     {

         this.levelText = this.uiComponents.texts[0] as UIText;
         this.heroImage = this.uiComponents.images[0];
         this.frameImage = this.uiComponents.images[1];
         this.levelBG = this.uiComponents.images[2];
         this.attackTypeImage = this.uiComponents.images[3];
         this.bossTagImage = this.uiComponents.images[4];
     }

    /// <summary>
    /// 这里的levelBG是boss等级
    /// 副本和编队有矛盾的地方住在这里
    /// </summary>
    /// <param name="enemyVo">Enemy data.</param>
	public override void UpdatePrafab(EnemyVO enemyVo)
	{
        // Clears any grey state left over from an earlier use of the card before the new sprites
        // are set, which also shows the level background again.
        UnGrey();
        
		//设置头像和外框
		UIUtils.SetSprite(this.heroImage,enemyVo.headerImage);
        UIUtils.SetSprite(this.frameImage, enemyVo.borderImage);
		
		//设置等级
        this.levelText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + enemyVo.level;
        //设置远近技能  
        UIUtils.SetSprite(this.attackTypeImage, enemyVo.attackTypeImage);
        this.attackTypeImage.gameObject.SetActive(true);
        //是否是boss标记
        this.bossTagImage.gameObject.SetActive(enemyVo.isBoss);
        //boss的等级在副本中是显示等级的，在v1.3版本的编队中编队等级才是显示等级
		UIUtils.SetSprite(this.levelBG, enemyVo.levleBGImage);
		this.levelBG.gameObject.SetActive(true);//激活图片
	}

    /// <summary>
    /// 隐藏怪物
    /// 外层边框不变灰
    /// </summary>
    public void Hide()  
    {
        // Sets the fixed border and unknown-head sprites and hides the level, boss-tag and
        // attack-type images. UpdatePrafab turns the level background and attack type back on, and
        // shows the boss tag for bosses.
        UIUtils.SetSprite(this.frameImage, "hero_card_border_0");

        UIUtils.SetSprite(this.heroImage, "unknow_hero_head");
        this.levelBG.gameObject.SetActive(false);
        this.bossTagImage.gameObject.SetActive(false);
        this.attackTypeImage.gameObject.SetActive(false);
    }
    /// <summary>
    /// elite置灰
    /// </summary>
    public virtual void GreyEliteImage()
    {
        UIUtils.GreyImage(this.bossTagImage);

    }
    public virtual void UnGreyEliteImage()
    {
        UIUtils.UnGreyImage(this.bossTagImage);
    }
    /// <summary>
    /// Does not call ActiveCard.Grey. It greys the border, header, attack type and boss tag itself,
    /// and it hides the level background instead of greying it.
    /// </summary>
    public override void Grey()
    {
        GreyBorder();
        GreyHeader();
        GreyAttackTypeImage();
        GreyEliteImage();
       //隐藏底框
        this.levelBG.gameObject.SetActive(false);
    }
    public override void UnGrey()
    {
        UnGreyBorder();
        UnGreyHeader();
        UnGreyAttackTypeImage();
        UnGreyEliteImage();
        this.levelBG.gameObject.SetActive(true);//激活图片
    }
}
