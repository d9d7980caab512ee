using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// 激活状态卡片
/// </summary>
public class ActiveCard : StaticalCard
{
	
    public UIText levelText; //等级数
    public Image attackTypeImage;//远近status  
    public Image levelBG; //底框图片
		
	/// <summary>
	/// 初始化组件
	/// </summary>
	protected override void InitComponent()
	{
        
        // The as-cast yields null if slot 0 is not a UIText, and the later level text writes would
        // then throw.
        this.levelText = this.uiComponents.texts[0] as UIText;
        this.heroImage = this.uiComponents.images[0];
        this.frameImage = this.uiComponents.images[1];
        this.levelBG = this.uiComponents.images[2];
        this.attackTypeImage = this.uiComponents.images[3];
	}
	
	/// <summary>
	/// 更新副本里面boss和小兵信息
	/// </summary>
	/// <param name="enemyVo">Enemy data.</param>
	/// 副本里面怪物卡片显示是和在编队显示是显示的卡片还不一样。
	/// 这里的levelBG在编队卡片的上为护盾等级
	/// 且还有读条/切换形象下面的血量等区域都是不需要显示的因此这里先这样做
	/// 副本和编队有矛盾的地方住在这里
	public virtual void UpdatePrafab(EnemyVO enemyVo)
	{
		//设置头像
		UIUtils.SetSprite(this.heroImage, enemyVo.headerImage);
		
		//设置外框
		UIUtils.SetSprite(this.frameImage, enemyVo.borderImage);
		
		//设置等级
        this.levelText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + enemyVo.level;
        //设置攻击类型的图片 
        UIUtils.SetSprite(this.attackTypeImage, enemyVo.attackTypeImage);
		//设置底框
		UIUtils.SetSprite(this.levelBG, enemyVo.levleBGImage);
		// Shown again on every update, because a subclass's Grey or Hide may have turned levelBG
		// off.
		this.levelBG.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// 显示编队单元上的英雄数据
	/// </summary>
	/// <param name="formationUnit">Formation unit.</param>
	public virtual void UpdatePrafab(FormationUnit formationUnit)
	{
		// Forwards to the virtual HeroCardVO overload, so a subclass override of that overload
		// applies here too.
		HeroCardVO hero = formationUnit.unit;
        UpdatePrafab(hero);
	}

    public virtual void UpdatePrafab(HeroCardVO cardVO)
    {
        cardVO.SetIcon(this.heroImage);//设置
       UIUtils.SetSprite(this.frameImage, cardVO.borderImage);//外框  
		//D:显示英雄的等级
        this.levelText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + cardVO.level;
        //添加远近status  
        UIUtils.SetSprite(this.attackTypeImage, cardVO.attackTypeImage);
		//d:英雄卡片的底框激活
        UIUtils.SetSprite(this.levelBG, cardVO.levelBGImage);
		this.levelBG.gameObject.SetActive(true);//激活图片
    }

	/// <summary>
	/// 英雄置灰
	/// 外层边框不变灰
	/// </summary>
	public override void Grey()
	{
		// The base call handles the inherited images. This class adds the attack-type icon and the
		// level background, which only it owns.
		base.Grey();
		GreyAttackTypeImage();
		GreyLevelBackground();
	}
	/// <summary>
	/// 英雄复原
	/// 外层边框不变灰
	/// </summary>
	public override void UnGrey()
	{
		// Mirror of Grey. Keep the two lists matched so that no image is left grey.
		base.UnGrey();
		UnGreyAttackTypeImage();
		UnGreyLevelBackground();
	}
	
	/// <summary>
	/// 底框置灰
	/// </summary>
	public virtual void GreyLevelBackground()
	{
		//添加灰色效果

		UIUtils.GreyImage(this.levelBG);
		
	}
	/// <summary>
	/// 底框复原
	/// </summary>
	public virtual void UnGreyLevelBackground()
	{
		UIUtils.UnGreyImage(this.levelBG);
	}
	
    /// <summary>
    /// attackType置灰
    /// </summary>
    public virtual void GreyAttackTypeImage()
    {
        UIUtils.GreyImage(this.attackTypeImage);
    }
    public virtual void UnGreyAttackTypeImage()
    {
        UIUtils.UnGreyImage(this.attackTypeImage);
    }
}
