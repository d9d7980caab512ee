using System.Collections.Generic;

/// <summary>
/// The cards dealt in a round: into the hand, as a bonus, and straight onto the formation.
/// </summary>
public class AutoChessNewCardsVO
{
    /// <summary>
    /// All three lists stay null until set; none is created here.
    /// </summary>
    public List<BattleCardVO> handCards { get; set; }

    public List<BattleCardVO> bonusCards { get; set; }

    public List<BattleCardVO> formationCards { get; set; }
}
