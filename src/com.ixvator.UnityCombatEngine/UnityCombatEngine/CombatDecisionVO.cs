/// <summary>
/// Describes one turn choice as an action code from CombatConstant plus the coordinates and flags
/// that action needs. Each static factory sets the code through the private constructor and fills
/// only its own fields, so every other field stays at 0 or false.
/// </summary>
public class CombatDecisionVO
{
    public int action;
    public int moveX;
    public int moveY;
    public int targetX;
    public int targetY;
    public bool useUlt;
    /// <summary>
    /// No factory here sets reserveId.
    /// </summary>
    public int reserveId;

    public CombatDecisionVO()
    {
    }

    private CombatDecisionVO(int action)
    {
        this.action = action;
    }

    /// <summary>
    /// An attack decision carries the tile to move to first, the target tile, and whether the
    /// ultimate is used.
    /// </summary>
    public static CombatDecisionVO CreateAttackDecision(int moveX, int moveY, int targetX, int targetY, bool useUlt)
    {
        CombatDecisionVO decision = new CombatDecisionVO(CombatConstant.COMBAT_DECISION_ATTACK);
        decision.moveX = moveX;
        decision.moveY = moveY;
        decision.targetX = targetX;
        decision.targetY = targetY;
        decision.useUlt = useUlt;
        return decision;
    }
    /// <summary>
    /// Only moveX and moveY are set, so targetX and targetY stay 0.
    /// </summary>
    public static CombatDecisionVO CreateMoveDecision(int x, int y)
    {
        CombatDecisionVO decision = new CombatDecisionVO(CombatConstant.COMBAT_DECISION_MOVE);
        decision.moveX = x;
        decision.moveY = y ;
        return decision;
    }
    public static CombatDecisionVO CreateDefenseDecision()
    {
        CombatDecisionVO decision = new CombatDecisionVO(CombatConstant.COMBAT_DECISION_DEFENSE);
        return decision;
    }
    public static CombatDecisionVO CreateWaitDecision()
    {
        CombatDecisionVO decision = new CombatDecisionVO(CombatConstant.COMBAT_DECISION_WAIT);
        return decision;
    }
    public static CombatDecisionVO CreateAutoDecistion()
    {
        CombatDecisionVO decision = new CombatDecisionVO(CombatConstant.COMBAT_DECISION_AUTO);
        return decision;
    }

    public static CombatDecisionVO CreateTerminateDecision()
    {
        CombatDecisionVO decision = new CombatDecisionVO(CombatConstant.COMBAT_DECISION_TERMINATE);
        return decision;
    }
}
