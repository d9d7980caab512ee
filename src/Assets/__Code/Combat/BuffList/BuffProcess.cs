/*
 * Base for the buff scripts. InitEffectBuff binds an instance to a combat manager and a role,
 * CreateBuff and RemoveBuff attach and detach it, and PlayEffect clears the takers and runs the
 * action's effects and buffs through inherited processing. Progress is tracked by actionCount:
 * effects, arrows, misses and deaths add or remove units. When the count reaches zero,
 * BuffActionEnd reports to the parent process that spawned this buff, or otherwise resumes the
 * combat action queue. Hurt and strike events apply each taker's queued tips, chained skills and
 * buffs, and forced moves.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffProcess:BaseProcess
{
	public bool negative = false;
	public bool shaderChange = false;
	public bool isStone = false;
	public BaseProcess baseProcessDelegate;
	/// <summary>
	/// Looked up again on every access, so buffCode must already be set; each subclass constructor
	/// sets it.
	/// </summary>
	public Resource resource {
		get {
			return DataHelper.GetResource (buffCode);
		}
	}
	public string buffCode = string.Empty;
	/// <summary>
	/// Units of pending work; the default 1 is released by a subclass's own SetActionCount(-1),
	/// while per-taker buffs reset it to 0.
	/// </summary>
	public int actionCount = 1;

	public BuffProcess ()
	{
		actionCount = 1;
	}

	/// <summary>
	/// Must run before CreateBuff or PlayEffect. A null parent makes this a top-level buff, whose
	/// end resumes the combat queue.
	/// </summary>
	public void InitEffectBuff (CombatManager combatDelegate, int attack, BaseProcess baseProcessDelegate = null)
	{
		this.combatDelegate = combatDelegate;
		this.attack = attack;
		this.attackRole = combatDelegate.GetRoleById (attack);
		this.effectTakers = new List<SkillEffData> ();
		this.skillBuffs = new Dictionary<int, List<Dictionary<string, bool>>> ();
		this.roleHitBackTitle = new Dictionary<int, ICoord> ();
		this.baseProcessDelegate = baseProcessDelegate;
	}

	/// <summary>
	/// Registers the buff on the role and shows its animation under the buffCode key, the same key
	/// RemoveBuff clears.
	/// </summary>
	public virtual void CreateBuff ()
	{
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		combatDelegate.AddBuffToCombatRole (attack, buffCode, resource.animation, 1);
	}
	
	public virtual void RemoveBuff ()
	{
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		combatDelegate.RemoveBuffFromCombatRole (attack, buffCode);
	}

	public virtual void OnShaderChange ()
	{
	}

	/// <summary>
	/// Arrow ends go to PlayArrowEnd, and a role's death releases one unit so the counter can still
	/// reach zero.
	/// </summary>
	public override void FrameEventCallBack (string eventName, int roleId, object param = null)
	{
		if (eventName.Equals (Constant.ARROW_MOVE_END)) {
			PlayArrowEnd ();
		} else if (eventName.Equals (Constant.ROLE_ANIMATION_DIE)) {
			SetActionCount (-1, "角色死亡: " + roleId);
		} else if (eventName.Equals (Constant.BUFF_DEFENSE_END)) {
			OnBuffDefenseEnd ();
		}
	}
	
	public virtual void OnBuffDefenseEnd ()
	{
	}
	
	
	/// <summary>
	/// Adds one unit per taker before spawning, so each effect end or miss brings the count back
	/// down by one.
	/// </summary>
	public void CreateAttackSfx (string sfxName, bool playHurt = false)
	{
		SetActionCount (effectTakers.Count, "播放buff攻击特效");
		foreach (SkillEffData effData in effectTakers) {
			CreateAttackSfxByTarget (sfxName, effData, playHurt);
		}
	}
	
	public void CreateAttackSfxByTarget (string sfxName, SkillEffData effData, bool notPlayHurt = false)
	{
		// A miss shows no effect, so its unit is released and hurt and strike run immediately for
		// that taker; the flag is cleared so the miss applies once.
		if (effData.miss) {
			effData.miss = false;
			SetActionCount (-1, "攻击 miss 不播放攻击特效");
			OnSkillHurtEvent (effData.takerId);
			OnSkillStrikeEvent (effData.takerId);
			return;
		}
		CreateNotMissAttackSfxByTarget (sfxName, effData.takerId);
	}
	
	public void CreateNotMissAttackSfxByTarget (string sfxName, int takerId)
	{
		combatDelegate.CreateSkillEffect (sfxName, takerId, this);
	}

	public override void OnEffectHurtEvent (int roleId = 0)
	{
		OnSkillHurtEvent (roleId);
	}

	public override void OnEffectStrikeEvent (int roleId = 0)
	{
		OnSkillStrikeEvent (roleId);
	}

	public override void OnEffectEndEvent (int roleId = 0)
	{
		SetActionCount (-1, "特效播放完毕");
	}
	
	/// <summary>
	/// A roleId of 0 applies to every taker; otherwise only the matching taker is handled.
	/// </summary>
	public virtual void OnSkillHurtEvent (int roleId = 0)
	{
		foreach (SkillEffData effData in effectTakers) {
			if (roleId == 0 || roleId == effData.takerId) {
				SkillTip takerSkillTip = null;
				// Tips are consumed in order, one per call, so repeated hurt events show
				// successive tips.
				if (effData.hpTipsArray.Count > 0) {
					takerSkillTip = effData.hpTipsArray [0];
					effData.hpTipsArray.RemoveAt (0);
				}

				if (takerSkillTip != null) {
					Log.Debug ("<color=green>" + GetType ().FullName + "</color>播放受技能影响角色伤血提示: " + effData.takerId);
					combatDelegate.PlayHurtAndShowHPTip (effData.takerId, takerSkillTip);
				}
				
				if (effData.skillOnHurt != null) {
					Skill skill = DataHelper.GetSkill (effData.skillOnHurt.skillId);
					
					Resource res = skill.resource;
					string cName = res.script;
					if (GameConstant.CombatDebug) {
						Log.Debug ("<color=green>" + GetType ().FullName + "</color>:skillOnHurtskillOnHurt: " + cName + "-->" + effData.takerId);
					}
					SkillProcess skillProcess = ReflectionHelper.CreateInstance<SkillProcess> (cName);
					skillProcess.InitSkill (skill, combatDelegate, effData.skillOnHurt.actorId, effData.skillOnHurt.targetId, effData.skillOnHurt, this);
					combatDelegate.SetRoleBaseSkill (effData.skillOnHurt.actorId, skillProcess);
					skillProcess.OnPlay ();
					// Cleared so the chained skill starts only once.
					effData.skillOnHurt = null;
				}
				
				if (effData.buffOnHurt != null) {
					foreach (CombatActionBuffVO buffHurt in effData.buffOnHurt) {
						Resource buffRes = DataHelper.GetResource (buffHurt.buff);
						string buffName = buffRes.script;
						BuffProcess buffProcess = ReflectionHelper.CreateInstance<BuffProcess> (buffName);
						// This buff is passed as parent, so each chained buff's end calls
						// SetActionCount(-1) here.
						buffProcess.InitEffectBuff (combatDelegate, buffHurt.actorId, this);
						buffProcess.PlayEffect (buffHurt);
					}
					effData.buffOnHurt.Clear ();
				}
			}
		}
	}

	public virtual void OnSkillStrikeEvent (int roleId = 0)
	{
		foreach (SkillEffData effData in effectTakers) {
			// Takers that are not skill takers are handled on any call, whatever roleId is.
			if (roleId == 0 || roleId == effData.takerId || !effData.skillTaker) {
				// The flag makes strike handling run at most once per taker.
				if (!effData.isStrikeProcess) {
					if (effData.forceMove) {
						List<ICoord> iCoordArray = new List<ICoord> ();
						iCoordArray.Add (new ICoord (effData.moveToX, effData.moveToY));
						// Knocks the taker back along a one-point path over 0.2, then commits the
						// new coordinates and clears the move.
						combatDelegate.SkillHitBack (effData.takerId, iCoordArray.ToArray (), 0.2f, null);
						combatDelegate.SetRoleICoord (effData.takerId, effData.moveToX, effData.moveToY);
						effData.forceMove = false;
						effData.moveToX = 0;
						effData.moveToY = 0;
					}
					effData.isStrikeProcess = true;
					RoleObject caster = combatDelegate.GetRoleById (effData.takerId);
					combatDelegate.SkillAttackStrike (effData);
				}
			}
		}
	}
	
	public virtual void PlayArrowEnd ()
	{
	}

	public virtual void PlayEffect (CombatActionBuffVO action)
	{
		// Cleared first so takers from a previous action are not handled again.
		effectTakers.Clear ();
		effectData = action.effects;
		DoProcessEffects ();
		DoProcessBuffs ();
	}

	public override void SetActionCount (int count, string tmp = "未知")
	{
		// A count of 0 is ignored, and the end fires only when the sum lands exactly on zero; from
		// 2, two -1 calls trigger it.
		if (count != 0) {
			Log.Debug ("<color=green>" + GetType ().FullName + "</color><color=red>Count: [" + actionCount + "] 调用点: [" + tmp + "] " + count + "</color>");
			actionCount += count;
			if (actionCount == 0) {
				BuffActionEnd ();
			}
		}
	}
	
	public void BuffActionEnd ()
	{
		// A chained buff releases one unit of its parent instead of resuming the queue itself.
		if (baseProcessDelegate != null) {
			baseProcessDelegate.SetActionCount (-1, "BuffActionEnd");
		} else {
			APIGame.Instance ().StartCoroutine (OnBuffEnd ());
		}
	}

	public IEnumerator OnBuffEnd ()
	{
		// Waits 0.2 seconds before the next combat action.
		yield return new WaitForSeconds (0.2f);
		combatDelegate.DoAction ("----->BuffActionEnd");
	}
}
