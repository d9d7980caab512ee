/*
 * Per-level stat row for a mercenary, keyed by mercenaryId and level. GetAttributes flattens the
 * stats into a numbered dictionary. GetAddedValues and GetNewSkills compare this row with the one
 * a level lower, fetched through DataHelper, to show what this level gains. Skills arrive as text
 * and are stored by list position.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Table: mercenary_level.
/// </summary>
public class MercenaryLevel : CModel
{
    //PK.
    public int mercenaryId { get; set; }

    public int level { get; set; }
    public Dictionary<int, Skill> skills { get; set; }
    public int hp { get; set; }
    public int dmg { get; set; }
    public int defPhy { get; set; }
    public int defMag { get; set; }
    public int speed { get; set; }
    public int move { get; set; }
    public int apInit { get; set; }
    public int crit { get; set; }
    public int dodge { get; set; }
    public int hit { get; set; }
    public int pierceDef { get; set; }
    public string specialUpgrade { get; set; }

    public Dictionary<int, float> GetAttributes()
    {
        Dictionary<int, float> result = new Dictionary<int, float>();
        // Keys 21 to 31 hold hp through pierceDef in declaration order; Monster.GetAttributes uses
        // the same keys.
        result[21] = this.hp;
        result[22] = this.dmg;
        result[23] = this.defPhy;
        result[24] = this.defMag;
        result[25] = this.speed;
        result[26] = this.move;
        result[27] = this.apInit;
        result[28] = this.crit;
        result[29] = this.dodge;
        result[30] = this.hit;
        result[31] = this.pierceDef;
        return result;
    }

    public MercenaryLevel GetNext()
    {
        return DataHelper.GetMercenaryLevel(this.mercenaryId, this.level + 1);
    }

    public MercenaryLevel GetPrevious()
    {
        return DataHelper.GetMercenaryLevel(this.mercenaryId, this.level - 1);
    }

    public Dictionary<int, float> GetAddedValues()
    {
        Dictionary<int, float> result = new Dictionary<int, float>();
        MercenaryLevel previousLevelMercenary = GetPrevious();
        // Without a previous level, every stat is subtracted from 0, so the first level reports
        // its full values. Example: hp 120 now and 100 before gives 20.
        Dictionary<int, float> previousAttrs = previousLevelMercenary != null ? previousLevelMercenary.GetAttributes() : new Dictionary<int, float>();
        foreach (var item in this.GetAttributes())
        {
            float value = item.Value - (previousAttrs.ContainsKey(item.Key) ? previousAttrs[item.Key] : 0);
            result[item.Key] = value;
        }
        return result;
    }

    public Dictionary<int, Skill> GetNewSkills()
    {
        Dictionary<int, Skill> result = new Dictionary<int, Skill>();
        MercenaryLevel previous = GetPrevious();
        if (previous != null)
        {
            // Keeps each index-skill pair that does not occur as the same pair in the previous
            // level, so a skill counts as new unless the previous level had it at the same index.
            // With no previous level the result is empty.
            var intersection = this.skills.Except(previous.skills);
            foreach (var kv in intersection)
            {
                result[kv.Key] = kv.Value;
            }
        }
        return result;
    }

    public override void SetValueForKey(string key, object val)
    {
        if (key == "skills")
        {
            // Skills are keyed 0, 1, 2 and so on by list position, so dictionary keys are
            // positions, not skill ids.
            List<Skill> listSkills = FieldTransform.SkillsTransform(val as string);
            skills = new Dictionary<int, Skill>();
            for (int i = 0; i < listSkills.Count; i++)
            {
                skills[i] = listSkills[i];
            }
            return;
        }
        base.SetValueForKey(key, val);
    }
}
