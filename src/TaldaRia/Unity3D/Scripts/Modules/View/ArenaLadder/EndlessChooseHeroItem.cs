using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reserve hero in EndlessWarChooseHeroView: its head, border and level; greyed when it cannot be summoned;
/// hidden when its slot of the row is empty.
/// </summary>
public class EndlessChooseHeroItem : MonoBehaviour
{
    private Image _headImage;
    private Image _borderImage;
    private UIText _levelText;
    private UIComponents _uiComponents;

    public HeroCardVO heroCardVo { get; set; }

    /// <summary>
    /// This must run before Refresh. The indices follow the prefab's UIComponents order.
    /// </summary>
    public void InitComponent()
    {
        _uiComponents = this.GetComponent<UIComponents>();
        _headImage = _uiComponents.images[0];
        _borderImage = _uiComponents.images[1];
        _levelText = _uiComponents.texts[0] as UIText;
    }

    public void Refresh(HeroCardVO heroCard)
    {
        heroCardVo = heroCard;
        if (heroCardVo == null)
        {
            // A null hero hides the item and leaves heroCardVo null.
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        heroCardVo.SetIcon(_headImage);
        UIUtils.SetSprite(_borderImage, heroCardVo.borderImage);
        // For example, level 12 shows the HEROES_VIEW_006 text followed by " 12".
        _levelText.text = APIGame.LOC_TEXT("HEROES_VIEW_006") + " " + heroCardVo.level;
        // Both branches set the grey state, so a reused item never keeps a stale one.
        if (heroCardVo.summonAble)
        {
            UIUtils.UnGreyImage(_headImage);
            UIUtils.UnGreyImage(_borderImage);
        }
        else
        {
            UIUtils.GreyImage(_headImage);
            UIUtils.GreyImage(_borderImage);
        }
    }
}
