using System.Collections.Generic;

/// <summary>
/// A player of an auto-chess battle: life, hand, dropped cards, formation, streaks, opponent of the round.
/// </summary>
public class BattlePlayerVO
{
    public RaceActorVOString actorInfo { get; set; }

    public int hp { get; set; }

    public int maxHp { get; set; }

    public int maxHandCards { get; set; }

    // True once the player has declared himself ready (hands off) in this phase.
    public bool handsOff { get; set; }

    public int finalRank { get; set; }

    public int totalWins { get; set; }

    public int totalLosses { get; set; }

    public int winningStreak { get; set; }

    public int losingStreak { get; set; }

    public List<BattleCardVO> handCards { get; set; }

    public List<BattleCardVO> droppingCards { get; set; }

    public List<BattleCardVO> formation { get; set; }

    // The formation of the player's last combat (null before his first combat).
    public List<BattleCardVO> lastFormation { get; set; }

    // The opponent of the current round.
    public BattlePlayerVO opponent { get; set; }

    // The last formation turned to the other side of the board, as the opponent of the player sees it.
    public List<BattleCardVO> rotateLastFormation
    {
        get
        {
            var result = new List<BattleCardVO>();
            if (lastFormation != null)
            {
                lastFormation.ForEach(card => result.Add(card.Rotate()));
            }
            return result;
        }
    }

    // Every card of the player: hand, dropped and formation.
    public List<BattleCardVO> allCardVos
    {
        get
        {
            var result = new List<BattleCardVO>();
            if (handCards != null)
            {
                result.AddRange(handCards);
            }
            if (droppingCards != null)
            {
                result.AddRange(droppingCards);
            }
            if (formation != null)
            {
                result.AddRange(formation);
            }
            return result;
        }
    }

    // Marks each card with what it can do in a combination: 0 nothing, 1 combinable, 2 combinable with a joker.
    public void SetCardsProposal(CombinableInfo info)
    {
        foreach (var card in allCardVos)
        {
            if (info != null && info.combinable.Contains(card.id))
            {
                card.proposalStatus = BattleCardVO.PROPOSAL_COMBINABLE;
            }
            else if (info != null && info.combinableJoker.Contains(card.id))
            {
                card.proposalStatus = BattleCardVO.PROPOSAL_COMBINABLE_JOKER;
            }
            else
            {
                card.proposalStatus = BattleCardVO.PROPOSAL_NONE;
            }
        }
    }
}
