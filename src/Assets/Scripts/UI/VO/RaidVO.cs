/*
 * Summarizes the rewards of raid runs for display. Gold and experience are totaled, and each
 * mercenary reward becomes a card, shown next to the actor's current level and experience.
 */
using System.Collections.Generic;

public class RaidVO {
    public RaidVO() {
    }

    public List<StaticalCardVO> cards { get; set; }

    public int level { get; set; }
    public long gotExp { get; set; }
    public long gotGold { get; set; }

    public int currentExp { get; set; }
    public int totalExp { get; set; }
    public bool isMore { get; set; }

    /// <summary>
    /// Sprite name of the gold icon shown beside gotGold.
    /// </summary>
    public string goldIcon = "tiny_icon_gold";
    /// <summary>
    /// rewards holds one acquisition list per run, and each list is scanned: two runs giving 100
    /// gold each give gotGold 200. Experience counts only when both the type and the id are the exp
    /// ones, and rewards of any other type add nothing. level, currentExp and totalExp are read
    /// from GameData.actor at call time.
    /// </summary>
    public static RaidVO Initialize(List<List<Acquisition>> rewards, bool isMore) {
        RaidVO vo = new RaidVO();
        vo.cards = new List<StaticalCardVO>();
        vo.level = GameData.actor.level;
        vo.currentExp = GameData.actor.exp;
        vo.totalExp = GameData.actor.actorLevel.exp;
        vo.isMore = isMore;
        foreach (List<Acquisition> acquisitions in rewards) {
            foreach (Acquisition reward in acquisitions) {
                if (reward.targetType == (int)a_RewardType.gold) {
                    vo.gotGold += reward.amount;
                } else if (
                    reward.targetType == (int)a_RewardType.exp &&
                    reward.targetId == (int)a_CommonID.exp) {
                    vo.gotExp += reward.amount;
                } else if (reward.targetType == (int)a_RewardType.mercenary) {
                    StaticalCardVO card = StaticalCardVO.Initialize(reward);
                    vo.cards.Add(card);
                }
            }
        }
        
        return vo;
    }

    /// <summary>
    /// Builds five identical cards from the parameterless StaticalCardVO.Initialize.
    /// </summary>
    private static List<StaticalCardVO> GetCards() {
        List<StaticalCardVO> cards = new List<StaticalCardVO>();
        StaticalCardVO card1 = StaticalCardVO.Initialize();
        StaticalCardVO card2 = StaticalCardVO.Initialize();
        StaticalCardVO card3 = StaticalCardVO.Initialize();
        StaticalCardVO card4 = StaticalCardVO.Initialize();
        StaticalCardVO card5 = StaticalCardVO.Initialize();
        cards.Add(card1);
        cards.Add(card2);
        cards.Add(card3);
        cards.Add(card4);
        cards.Add(card5);
        return cards;
    }
}
