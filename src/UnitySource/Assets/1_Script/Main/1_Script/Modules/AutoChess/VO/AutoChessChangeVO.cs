using System.Collections.Generic;

/// <summary>
/// What the last auto-chess command changed: the cards dealt, and the actions of the last combat to show.
/// </summary>
public class AutoChessChangeVO
{
    /// <summary>
    /// Both are null until set; nothing here creates them.
    /// </summary>
    public AutoChessNewCardsVO newCards { get; set; }

    public List<CombatActionAutoChessStatusVO> lastCombatActions { get; set; }
}
