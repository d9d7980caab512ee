/// <summary>
/// Ladder match data that adds nothing to the PvpMatchResultVO it inherits.
/// </summary>
public class PvpLadderMatchVO : PvpMatchResultVO
{

}
