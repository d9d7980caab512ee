using System.Collections.Generic;

/// <summary>
/// The matching room of the auto-chess mode: its topic for the polls and the players found so far.
/// </summary>
public class AutoChessMatchingVO
{
    public string topic { get; set; }

    public int maxPlayerAmount { get; set; }

    /// <summary>
    /// Null until set; its count is not checked against maxPlayerAmount here.
    /// </summary>
    public List<BattlePlayerVO> players { get; set; }
}
