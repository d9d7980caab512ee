/*
 * Skill action message with the actor, target id and position, skill id, AP cost and a beatback
 * flag. CombatActionSkillData carries extra skill details such as paths, tiles, slots, power,
 * final tile and wave steps, where each WaveSteps pairs an xy string with target ids.
 */
using System.Collections.Generic;

public class CombatActionSkillVO : CombatActionVO
{
    public int actorId;
    public int targetId;
    public ICoord targetPosition;
    public int skillId;
    public CombatActionSkillData skillData;
    public int apCost;
    public bool beatback;

    public CombatActionSkillVO()
    {
    }
}

public class CombatActionSkillData
{
    public List<ICoord> targetPath;
    public List<ICoord> targetTiles;
    public List<int> slots;
    public int power;
    public ICoord finalTile;
    public int masterId;
    public string magicType;
    public List<WaveSteps> waveSteps;
    public int teethAmount;
}

public class WaveSteps{
    public string xy;
    public List<int> targets;
}
