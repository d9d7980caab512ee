/// <summary>
/// The state of the player in the auto-chess mode, as every AutoChess* command answers it.
/// </summary>
public class AutoChessStatusVO : Model
{
    public AutoChessStatus status { get; set; }

    // Id of the last message of the battle poll.
    public int msgId { get; set; }

    public int score { get; set; }

    // True while the hand holds more cards than allowed (the player must drop some before getting ready).
    public bool handCardsLimit { get; set; }

    public RaceActorVOString actorInfo { get; set; }

    public AutoChessMatchingVO matching { get; set; }

    public AutoChessBattleVO battle { get; set; }

    // What the last command changed: new cards, the last combat's actions. Absent in the fighting phase.
    public AutoChessChangeVO changes { get; set; }

    public BattleFightingResultVO lastCombatResult { get; set; }

    // The player himself among the battle's players (the dead ones included).
    public BattlePlayerVO mySelfBattlePlayerVo
    {
        get
        {
            if (battle == null || actorInfo == null)
            {
                return null;
            }
            BattlePlayerVO result = null;
            if (battle.players != null)
            {
                result = battle.players.Find(x => x.actorInfo != null && x.actorInfo.id == actorInfo.id);
            }
            if (result == null && battle.deadPlayers != null)
            {
                result = battle.deadPlayers.Find(x => x.actorInfo != null && x.actorInfo.id == actorInfo.id);
            }
            return result;
        }
    }

    public bool isRaidingPhase()
    {
        return status == AutoChessStatus.BATTLE && battle != null && battle.status == BattleStatus.RAIDING;
    }
}
