/*
 * Shows one special chest promotion tile with a name, chest image and cost. All three come from a
 * ShopPromotionSpecialVO whose costText is already formatted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopSpecialChest : CustormComponent
{
    private UIText _nameText;
    private IconText _costText;
    private Image _chestImage;
    public Action<ShopPromotionSpecialVO> callback;
   
    private ShopPromotionSpecialVO _promotionSpecialVO;
    
    protected override void InitComponent()
    {
        _nameText = uiComponents.texts[0] as UIText;
        _costText = uiComponents.texts[1] as IconText;
        _costText.SetStyle(UITextStyleType.SHOP_TEXT_7);
        _chestImage = uiComponents.images[0];
        
        UIEventTriggerInScrollRect.Get(this).onClick = ((GameObject go)=>
        {
            // Clicks before the first UpdatePrafab are ignored, since no model is bound yet.
            if (callback != null && _promotionSpecialVO != null)
            {
                callback(_promotionSpecialVO);
            }
        });
    }
    
    public void UpdatePrafab(ShopPromotionSpecialVO vo)
    {
        _promotionSpecialVO = vo;
        _nameText.text = vo.name;
        UIUtils.SetSprite(_chestImage, _promotionSpecialVO.promotion.chest.resource.image);
        _costText.text = _promotionSpecialVO.costText;
    }
}
