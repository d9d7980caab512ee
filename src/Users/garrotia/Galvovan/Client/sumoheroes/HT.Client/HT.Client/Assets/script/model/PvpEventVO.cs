/*
 * Holds a PvP event's settings and turns its mode and params strings into a rule that rewrites a
 * team's mercenary list. TransformActorMercenaries asks GetMercenaryMode for a rule. Only the mode
 * "capNewMonster" yields one, decoded from the params JSON into
 * ActorMercenaryTransformModeCapNewMonster. Its Transform first caps or fixes every mercenary's
 * level, then forces the listed monster ids into the result at that level.
 */
using System.Collections.Generic;

public abstract class ActorMercenaryTransformMode
{
    public abstract List<ActorMercenary> Transform(ICollection<ActorMercenary> ams);
    public bool trap { get; set; }
}

public class ActorMercenaryTransformModeCapNewMonster : ActorMercenaryTransformMode
{
    public int cap { get; set; }
    public List<int> monsterIds { get; set; }
    public int @fixed { get; set; }
    public List<int> fixedMonsterIds { get; set; }

    public override List<ActorMercenary> Transform(ICollection<ActorMercenary> ams)
    {
        // A nonzero fixed level wins over cap. With fixed 0 and cap 30, every mercenary goes
        // through CappedActorMercenary(30) and the listed ids are fixed at 30. With fixed 50,
        // every mercenary and every listed id is fixed at 50.
        int level = @fixed != 0 ? @fixed : cap;
        var result = @fixed != 0
            ? Utils.Map(ams, am => am.FixedActorMercenary(level))
            : Utils.Map(ams, (am => am.CappedActorMercenary(cap)));
        // Each listed id replaces the first entry with that mercenaryId by its fixed-level copy.
        // If no entry has that id, a new mercenary holding just the id and level is appended, so
        // the result can grow past the input's count. A repeated id finds its own earlier entry
        // and is fixed again rather than added twice.
        if (monsterIds != null)
        {
            foreach (var mId in monsterIds)
            {
                int i = result.FindIndex(am => am.mercenaryId == mId);
                if (i >= 0)
                {
                    var am = result[i];
                    result[i] = am.FixedActorMercenary(level);
                } else
                {
                    var am = new ActorMercenary();
                    am.mercenaryId = mId;
                    am.level = level;
                    result.Add(am);
                }
            }
        }

        // Handled exactly like monsterIds, with the same level.
        if (fixedMonsterIds != null)
        {
            foreach (var mId in fixedMonsterIds)
            {
                int i = result.FindIndex(am => am.mercenaryId == mId);
                if (i >= 0)
                {
                    var am = result[i];
                    result[i] = am.FixedActorMercenary(level);
                }
                else
                {
                    var am = new ActorMercenary();
                    am.mercenaryId = mId;
                    am.level = level;
                    result.Add(am);
                }
            }
        }

        return result;
    }
}

public class PvpEventVO : Model
{
    public int id { get; set; }
    public PvpEventCategoryVO category { get; set; }
    public int sn { get; set; }
    public string name { get; set; }
    public string hint { get; set; }
    public long beginTime { get; set; }
    public long endTime { get; set; }
    public int freeChance { get; set; }
    public MoneyVO ticketPrice { get; set; }
    public int life { get; set; }
    public string creditMode { get; set; }
    /// <summary>
    /// For campaign or hunt in event
    /// </summary>
    public int creditLimit { get; set; }
    public string mode { get; set; }
    public string friendlyBattleRules { get; set; }
    public string @params { get; set; }
    public Resource resource { get; set; }
    /// <summary>
    /// Counter of daily chance limitation.
    /// </summary>
    public int chanceLimit { get; set; }
    /// <summary>
    /// Check whether or not the PvpEvent is locked
    /// </summary>
    public int lockStatus { get; set; }
    /// <summary>
    /// Warning message for locking (lockStatus !=1)
    /// </summary>
    public string lockMessage { get; set; }
    public IntJsonMap<Chest> chests { get; set; }
    public IntJsonMap<PvpEventBonusVO> bonuses { get; set; }

    public ActorMercenaryTransformMode GetMercenaryMode()
    {
        ActorMercenaryTransformMode result = null;
        // Any other mode, including null, gives no rule.
        if (mode == "capNewMonster")
        {
            result = JSON.Decode<ActorMercenaryTransformModeCapNewMonster>(@params);
        }

        return result;
    }

    public List<ActorMercenary> TransformActorMercenaries(ICollection<ActorMercenary> ams)
    {
        var mode = GetMercenaryMode();
        // Without a rule the caller gets a new list holding the same mercenaries, so changing that
        // list never touches the input collection.
        return mode == null ? new List<ActorMercenary>(ams) : mode.Transform(ams);
    }


}
