/// <summary>
/// The phase of a touch on the battle board (CombatLogic.ClickCombatView).
/// </summary>
public enum TouchType
{
    Touch_begin,
    Touch_move,
    Touch_end
}
