/*
 * A lucky-chest promotion tile. It adds a purchase-count line and a description to the base tile,
 * and fills a row of mercenary cards from the actor's daily lucky-chest record, each with an
 * amount looked up by rarity in the promotion's chest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPromotionLuckyChest : ShopPromotionChest
{
    public Text _buyCountText;
    public Text _descriptionText;
    public GameObject _cardList;


    protected override void InitComponent()
    {
        base.InitComponent();
        // texts[4] is also bound by the base as the membership label and given its text at init;
        // the purchase count written in UpdatePrafab replaces that text.
        _buyCountText = uiComponents.texts[4];
        _descriptionText = uiComponents.texts[5];
        _cardList = uiComponents.objs[0];

        // The base FixedUpdate switches this label on again whenever it updates the countdown.
        _timeLimit.gameObject.SetActive(false);
    }

    public override void UpdatePrafab(ShopPromotionSpecialVO promotion)
    {
        base.UpdatePrafab(promotion);

        _buyCountText.text = APIGame.LOC_TEXT("PROMOTION_PURCHASE_TIMES", promotion.buyCount, promotion.repeatable);
        _descriptionText.text = promotion.description;

        InitStaticalHero();
    }

    void InitStaticalHero()
    {
        if (GameData.actor.dailyLuckyChestRecord == null)
        {
            // With no record, the whole card row is hidden.
            _cardList.SetActive(false);
            return;
        }

        ActorDailyLuckyChestRecordVO chestRecord = GameData.actor.dailyLuckyChestRecord;
        // Sorts the actor's shared record list in place, so the order stays changed for other
        // readers.
        chestRecord.mercenaries.Sort((x, y) => x.CompareTo(y));

        Dictionary<int, int> dic = _promotion.promotion.chest.mercenaries;

        for (int i = 0; i < chestRecord.mercenaries.Count; i++)
        {
            int mercenaryId = chestRecord.mercenaries[i];
            Mercenary merVo = DataHelper.GetMercenary(mercenaryId);
            StaticalCardVO staticalCardVO = StaticalCardVO.Initialize(merVo);
            // The card row needs at least as many children as the record has mercenaries; the
            // cards are filled by matching index.
            Transform item = _cardList.transform.GetChild(i);
            if (item != null)
            {
                int amount;
                // The amount comes from the chest's rarity map, so rarity 3 mapped to 5 shows
                // "x5". A missing or zero entry shows "x1".
                dic.TryGetValue(merVo.rarity, out amount);

                if(amount == 0)
                {
                    amount = 1;
                }
                UIComponents comp = item.gameObject.GetComponent<UIComponents>();
                comp.texts[0].text = "x" + amount;
                UIUtils.SetSprite(comp.images[0], staticalCardVO.headerImage);
                UIUtils.SetSprite(comp.images[1], staticalCardVO.borderImage);
            }
        }
    }
}
