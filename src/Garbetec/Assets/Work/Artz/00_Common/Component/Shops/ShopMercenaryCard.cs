/*
 * Shows one mercenary card offer in a shop list: name, cost, card art and upgrade progress, all
 * from a ShopMercenaryCardVo. Clicks go to callback along with this component and the bound model.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class ShopMercenaryCard : CustormComponent 
{
    private UIText _nameText;
    private IconText _costText;
    private GameObject _mercenaryItem;
    private GameObject _upgradeItem;
    private StaticalCard _staticalCard;
    private HeroUpgradeProgressbar _progressbar;

    private ShopMercenaryCardVo _mercenaryCardVo;
    public System.Action<ShopMercenaryCard, ShopMercenaryCardVo> callback;
    
    protected override void InitComponent()
    {
        _nameText = uiComponents.texts[0] as UIText;
        _costText = uiComponents.texts[1] as IconText;
        
        _upgradeItem = uiComponents.objs[0];
        _mercenaryItem = uiComponents.objs[1];

        _staticalCard = _mercenaryItem.AddComponent<StaticalCard>();
        _staticalCard.Initialize();
        
        _progressbar = _upgradeItem.AddComponent<HeroUpgradeProgressbar>();
        _progressbar.Initialize();
        
        UIEventTriggerInScrollRect.Get(this).onClick = (GameObject p)=> {
            if (callback != null) {
                callback(this, _mercenaryCardVo);
            }
        };
    }
    
    public void UpdatePrafab(ShopMercenaryCardVo mercenaryCardVo) 
    {
        _mercenaryCardVo = mercenaryCardVo;
        Refresh();
    }

    /// <summary>
    /// Applies a purchase of buyAmount to the bound model and redraws. The model overload must run
    /// first, since until then _mercenaryCardVo is unset.
    /// </summary>
    public void UpdatePrafab(int buyAmount)
    {
        _mercenaryCardVo.UpdateMercenaryCardVo(buyAmount);
        Refresh();
    }

    private void Refresh()
    {
         _nameText.text = _mercenaryCardVo.name;
         _costText.text = "$<1><img src=$<2> scale=0.8/>".fmt(_mercenaryCardVo.cost, _mercenaryCardVo.currencyIcon);
         
         // When buying is disabled, the SHOP_TEXT_16 label replaces the cost that was just
         // formatted, so this check has to stay after the cost line.
         if (!_mercenaryCardVo.buyEnable)
         {
             _costText.text = APIGame.LOC_TEXT("SHOP_TEXT_16");
         }
         
         _staticalCard.UpdatePrafab(_mercenaryCardVo.staticalCardVo);
         _progressbar.UpdatePrafab(_mercenaryCardVo.upgradeVo);
         
    }
    
}
