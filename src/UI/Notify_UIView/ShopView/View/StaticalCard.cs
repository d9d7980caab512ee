/*
 * The base card with a portrait and a frame bound from the first two UIComponents images. Grey and
 * UnGrey call the virtual per-part methods, so a subclass that overrides one part changes the
 * combined call as well.
 */
using UnityEngine.UI;

public class StaticalCard : CustormComponent
{
    public Image heroImage;
    public Image frameImage;
    
    /// <summary>
    /// Subclasses override this without calling it and bind their own slot order.
    /// </summary>
    protected override void InitComponent()
    {
        heroImage = uiComponents.images[0];
        frameImage = uiComponents.images[1];
    }

    public void UpdatePrafab(StaticalCardVO carVo)
    {
        UIUtils.SetSprite(heroImage, carVo.headerImage);
        UIUtils.SetSprite(frameImage, carVo.borderImage);
    }

    public virtual void GreyHeader()
    {
        UIUtils.GreyImage(heroImage);
    }

    public virtual void GreyBorder()
    {
        UIUtils.GreyImage(frameImage);
    }

    public virtual void UnGreyHeader()
    {
        UIUtils.UnGreyImage(heroImage);
    }

    public virtual void UnGreyBorder()
    {
        UIUtils.UnGreyImage(frameImage);
    }

    public virtual void Grey()
    {
        GreyHeader();
        GreyBorder();
    }

    public virtual void UnGrey()
    {
        UnGreyHeader();
        UnGreyBorder();
    }

    /// <summary>
    /// Acts on the portrait only; the frame is left as it is.
    /// </summary>
    public virtual void FlipHeaderImage()
    {
        FlipImage(heroImage);
    }
}
