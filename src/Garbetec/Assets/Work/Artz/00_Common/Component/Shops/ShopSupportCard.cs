/*
 * Shows one support goods offer with name, amount, icon and formatted cost. Clicks go to callback
 * along with this component and the bound ShopSupportVO.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSupportCard : CustormComponent
{
    private UIText _nameText;
    private UIText _amountText;
    private UIText _costText;
    private Image _goodsImage;

    private ShopSupportVO _supportVo;
    public System.Action<ShopSupportCard, ShopSupportVO> callback;
    
    protected override void InitComponent()
    {
        _nameText = uiComponents.texts[0] as UIText;
        _amountText = uiComponents.texts[1] as  UIText;
        _costText = uiComponents.texts[2] as IconText;
        _goodsImage = uiComponents.images[0];
        _costText.SetStyle(UITextStyleType.SHOP_TEXT_7);

        UIEventTriggerInScrollRect.Get(this).onClick = (GameObject p) =>
        {
            // An unset callback makes the click do nothing; if no UpdatePrafab has run yet, the
            // model passed is still null.
            if(callback == null) return;
            callback(this, _supportVo);
        };
    }
    
    public void UpdatePrafab(ShopSupportVO supportVo)
    {
        _supportVo = supportVo;
        
        // Type 2 gets the SHOP_TEXT_8 amount style and every other type SHOP_TEXT_9, so the style
        // is set again on each update.
        if (supportVo.type == 2)
        {
            _amountText.SetStyle(UITextStyleType.SHOP_TEXT_8);
        }
        else
        {
            _amountText.SetStyle(UITextStyleType.SHOP_TEXT_9);
        }
        
        _nameText.text = supportVo.name;
        _amountText.text = supportVo.amount.ToString();
        UIUtils.SetSprite(_goodsImage, supportVo.goodsIcon);
        // For example, cost 20 gives the number 20 followed by the currency icon as an inline
        // image at 0.8 scale.
        _costText.text = "$<1><img src=$<2> scale=0.8/>".fmt(supportVo.cost, supportVo.currencyIcon);
        _costText.SetStyle(UITextStyleType.SHOP_TEXT_7);
    }
}
