/*
 * Runs a wave skill. OnPlay only darkens the screen. The attack-effect frame then builds a tile
 * path from skillData.waveSteps and hands it to combatDelegate, which moves the wave along it.
 * Each time the wave reaches a path index, WaveMovePathChange handles the targets listed for that
 * step. CreateWave raises the action count and PlayArrowEnd lowers it, so the skill stays open
 * until the wave finishes.
 */
using System.Collections.Generic;

/// <summary>
/// 冲击波技能流程
/// </summary>
public class SkillHadouken : SkillProcess
{
    public SkillHadouken()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        //黑屏
        CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateWave();
    }

    public void CreateWave()
    {
        SetActionCount(1, "冲击波");
        List<WaveSteps> waveSteps = skillData.waveSteps;
        List<ICoord> path = new List<ICoord>();
        for (int i = 0; i < waveSteps.Count; i++)
        {
            // Each step's xy holds two numbers separated by a comma. For example, "2,-1" becomes
            // ICoord(2, -1).
            string[] pt = waveSteps[i].xy.Split(',');
            path.Add(new ICoord(Utils.CheckInt(pt[0]), Utils.CheckInt(pt[1])));
        }
        // The offsets are passed through GetRotateTitles before moving, so the stored steps are
        // not used as raw tiles.
        path = combatDelegate.GetRotateTitles(path);
        combatDelegate.MoveWaveByPath(attack, "bottom_center_point", "elephant_skill_arrow", path, 15.0f, this);
    }

    public override void WaveMovePathChange(int pathIndex)
    {
        // An index from the mover outside waveSteps, or a null list, is ignored.
        if ((skillData.waveSteps != null) && (pathIndex >= 0) && (pathIndex < skillData.waveSteps.Count))
        {
            WaveSteps step = skillData.waveSteps[pathIndex];
            if (step.targets != null)
            {
                foreach (int roleId in step.targets)
                {
                    foreach (SkillEffData eff in effectTakers)
                    {
                        if (eff.takerId.Equals(roleId))
                        {
                            RoleObject role = combatDelegate.GetRoleById(eff.takerId);
                            // The hurt effect is created only when the role still stands on the
                            // tile recorded for this taker. For example, a role at (3,4) with
                            // takerPosition (3,4) gets the effect.
                            bool isTaunt = (role != null) && (role.roleData.x == eff.takerPosition.x) && (role.roleData.y == eff.takerPosition.y);
                            if (isTaunt)
                            {
                                SetActionCount(1, "角色创建打击特效--> :" + eff.takerId);
                                CreateAttackSfxByTarget(attackRole.skillHurtEffectName, eff);

                            }

                            if (role != null)
                            {
                                List<Dictionary<string, bool>> buffs;
                                skillBuffs.TryGetValue(role.roleData.id, out buffs);
                                if (buffs != null)
                                {
                                    foreach (Dictionary<string, bool> buff in buffs)
                                    {
                                        // Removing the role's entry stops a later step that lists
                                        // the same role from applying its buffs again. The list
                                        // already fetched is still iterated in full.
                                        skillBuffs.Remove(role.roleData.id);
                                        Log.Debug("==================================添加buff", role.roleData.id);
                                        combatDelegate.ChangeBuffByData(role.roleData.id, buff);
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
    }


    public override void PlayArrowEnd()
    {
        SetActionCount(-1, "冲击波运行结束");
    }
}
