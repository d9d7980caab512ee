/// <summary>
/// 英雄卡升级进度（已有卡数 / 升下一级所需卡数）
/// </summary>
public class UpgradeVO
{
    public UpgradeVO()
    {
    }

    public int amount { get; set; }
    public int maxAmount { get; set; }
    public bool upgradeEnable { get; set; }
    public bool collected { get; set; }

    /// <summary>
    /// Builds the progress of an owned card. amount is the number of cards held, and maxAmount is
    /// the consume of the next step from GetUpgradeRequired. When that step is null, upgradeEnable
    /// is false and maxAmount is 0.
    /// </summary>
    public static UpgradeVO Initialize(ActorMercenary actorMercenary)
    {
        UpgradeVO vo = new UpgradeVO();
        vo.collected = true;
        vo.amount = actorMercenary.amount;
        RarityLevel required = actorMercenary.GetUpgradeRequired();
        vo.upgradeEnable = required != null;
        vo.maxAmount = required != null ? required.consume : 0;
        return vo;
    }

    /// <summary>
    /// Builds the progress of a card not yet collected, with amount 0. Its requirement is the
    /// rarity level one above the mercenary's minimum level, with the same null handling as for an
    /// owned card.
    /// </summary>
    public static UpgradeVO Initialize(Mercenary mercenary)
    {
        UpgradeVO vo = new UpgradeVO();
        vo.collected = false;
        vo.amount = 0;
        RarityLevel required = DataHelper.GetRarityLevel(mercenary.rarity, DataHelper.MercenaryMinLevel(mercenary) + 1);
        vo.upgradeEnable = required != null;
        vo.maxAmount = required != null ? required.consume : 0;
        return vo;
    }
}
