/*
 * Shop card for a chest offer. InitComponent caches the name, cost text and image and installs a
 * click handler. UpdatePrafab binds a ShopChestVO and a slot, which the click then forwards to
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopChestCard : CustormComponent
{
    private UIText _nameText;
    private IconText _costText;

    private Image _chestImage;

    private ShopChestVO _chestVo;
    private int _slot;

    public System.Action<ShopChestVO, int> callback;

    protected override void InitComponent ()
    {
        _nameText = uiComponents.texts[0] as UIText;
        _costText = uiComponents.texts[1] as IconText;
        _costText.SetStyle(UITextStyleType.DESC_07);

        _chestImage = uiComponents.images[0];

		UIEventTriggerInScrollRect.Get (this).onClick = (go) =>
		{
			// Clicks made before the first UpdatePrafab, or with no listener attached, are
			// ignored.
			if(callback != null && _chestVo != null)
			{
				callback(_chestVo, _slot);
			}
			
		};
    }

    public void UpdatePrafab(ShopChestVO chestVo, int slot)
    {
        _chestVo = chestVo;
        _slot = slot;
        _nameText.text = chestVo.name;
        UIUtils.SetSprite(_chestImage, _chestVo.goodsIcon);
        // Puts the cost before an inline currency icon drawn at 0.8 scale, filling the $<1> and
        // $<2> placeholders.
        _costText.text = StringUtils.fmt("$<1><img src=$<2> scale=0.8/>", chestVo.cost, chestVo.currencyIcon);

		
    }
}
