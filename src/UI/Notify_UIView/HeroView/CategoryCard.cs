/*
 * A hero category card: a StaticalCard with an extra attack-type icon. Both UpdatePrafab overloads
 * set the same three sprites, one from a CategoryCardVO and one from a HeroDetailVO.
 */
using UnityEngine.UI;

public class CategoryCard : StaticalCard
{
    protected Image attackTypeImage;

    /// <summary>
    /// Replaces the base binding without calling it, so all three images are bound here.
    /// </summary>
    protected override void InitComponent()
    {
        heroImage = uiComponents.images[0];
        frameImage = uiComponents.images[1];
        attackTypeImage = uiComponents.images[2];
    }

    public void UpdatePrafab(CategoryCardVO cardVo)
    {
        UIUtils.SetSprite(heroImage, cardVo.headerImage);
        UIUtils.SetSprite(frameImage, cardVo.borderImage);
        UIUtils.SetSprite(attackTypeImage, cardVo.attackTypeImage);
    }

    public void UpdatePrafab(HeroDetailVO vo)
    {
        UIUtils.SetSprite(heroImage, vo.headerImage);
        UIUtils.SetSprite(frameImage, vo.borderImage);
        UIUtils.SetSprite(attackTypeImage, vo.attackTypeImage);
    }
}
