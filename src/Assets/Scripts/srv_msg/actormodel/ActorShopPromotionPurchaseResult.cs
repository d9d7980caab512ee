/*
 * Holds the result of buying a shop promotion: the dashboard, a chest type and a chest whose
 * concrete class depends on that type. The nested converter decodes chest while it handles
 * chestType, choosing ActorStatefulChestVO, ActorDailyLuckyChestVO or ActorChest by the type
 * constant, and it does nothing when it meets the "chest" key itself.
 */
using System;
using System.Collections.Generic;
using FullSerializer;


[fsObject(Converter = typeof(PurchaseResultConverter))]
public class ActorShopPromotionPurchaseResult : CModel
{
    public ActorShopDashboard dashboard { get; set; }
    public int chestType { get; set; }
    /// <summary>
    /// Typed as object because its runtime class varies with chestType, so callers must cast
    /// according to chestType.
    /// </summary>
    public object chest { get; set; }

    public class PurchaseResultConverter : ModelConverter<ActorShopPromotionPurchaseResult>
    {
        protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ActorShopPromotionPurchaseResult model, string propName)
        {
            fsResult result = fsResult.Success;

            fsData propData;
            // A missing or null property succeeds without touching the model, so a missing
            // chestType also leaves chest unset.
            if ((!data.TryGetValue(propName, out propData)) || (propData == null) || (propData.IsNull))
            {
                return result;
            }

            switch (propName)
            {
                case "chestType":
                    model.chestType = (int)propData.AsInt64;
                    if (model.chestType == GameConstant.CHEST_TYPE_CARD_REPLACABLE || model.chestType == GameConstant.CHEST_TYPE_ONE_OF_TWO)
                    {
                        // Reads data["chest"] directly, so the chest is decoded from this case
                        // whatever order the keys arrive in.
                        model.chest = JSON.Decode<ActorStatefulChestVO>(data["chest"]);
                    }
                    else if (model.chestType == GameConstant.CHEST_TYPE_LUCKY)
                    {
                        model.chest = JSON.Decode<ActorDailyLuckyChestVO>(data["chest"]);
                    }
                    else
                    {
                        model.chest = JSON.Decode<ActorChest>(data["chest"]);
                    }
                    break;
                case "chest":
                    // Left empty because the chestType case has already filled chest with the
                    // right class.
                    break;
                default:
                    result += base.DeSerializeProperty(data, ref model, propName);
                    break;
            }

            return result;
        }
    }
}
