/*
 * Holds everything one skill hit does to a single role: its id, hp and ap, miss and death flags,
 * pending moves, traps, summons and the floating number tips to show. The constructor creates
 * empty lists so add and clear calls work at once, and skill processes read and reset these fields
 * as they play, as the dig steps do with isTrapOn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


	public class SkillEffData
	{
		public int				takerId;		//创建时 最后在攻击播放攻击特效
		public bool				miss;
		public List<String>		hEffectName;	//待播放攻击特效
		public string			sEffectName;	//播放释放特效
		public string			eEffectName;	//释放终点特效
		public int				isMiss;
		public bool				isDie;
		/// <summary>
		/// Paired with moveToX and moveToY; the knockback code resets all three once the move is
		/// issued.
		/// </summary>
		public bool				forceMove;
		public int				moveToX;
		public int				moveToY;
		public int				resurgenceX;
		public int				resurgenceY;
		public bool				playAssist;

		public int				hp;
		public int				maxHp;
		public int				ap;
		public int				maxAp;

		public int				formChange;
		public bool				skillTaker;
		public bool				isHurtProcess;
		public bool				isStrikeProcess;
		/// <summary>
		/// Knockback handling overwrites its x and y with the move destination, so cell matching
		/// against later projectile positions uses the new cell.
		/// </summary>
		public ICoord			takerPosition;
		public int				removeCorpse;		// 从onStrake 更新到OnEnd
		
		public List<SkillTip>	hpTipsArray;	    //血值漂浮数字
		public List<SkillTip>	otTipsArray;	    //AP值漂浮数字
		public CombatActionSkillVO	skillOnEfect;
		public CombatActionSkillVO	skillOnHurt;
		public CombatActionSkillVO	skillOnStrike;
		public List<CombatActionBuffVO> buffOnHurt;
		public CombatActionTrapVO	trapOnHurt;
		public int				transFormId;
		/// <summary>
		/// Set while a trap waits to be revealed; the dig steps clear it after showing the trap so
		/// each trap is shown once.
		/// </summary>
		public bool				isTrapOn;
		public int				trapOnX;
		public int				trapOnY;
		
		public bool isSummonOn;
		public int summonToX;
		public int summonToY;
		public bool removeTrap;
	public SkillEffData(int takerId)
	{
		this.takerId = takerId;
		hEffectName = new List<string>();
		hpTipsArray = new List<SkillTip>();
		otTipsArray = new List<SkillTip>();
		buffOnHurt = new List<CombatActionBuffVO> ();
		this.forceMove = false;
		this.isHurtProcess = false;
		this.isStrikeProcess = false;
	}

	public void addHpTips(string text,BloodTextAnim playAnim, BloodTextColor color, int type, int hpValue)
	{
		SkillTip tip = new SkillTip();

		tip.text		= text;
		tip.playAnim	= playAnim;
		tip.color		= color;
		tip.type		= type;
		tip.hpValue		= hpValue;
		playAssist		= false;
		hpTipsArray.Add(tip);
	}

	public void clearHpTips()
	{
		hpTipsArray.Clear();
	}

	public void addOtTips(string text,BloodTextAnim playAnim, BloodTextColor color, int type, int hpValue ,int apValue)
	{
		SkillTip tip = new SkillTip();
		
		tip.text 		= text;
		tip.playAnim	= playAnim;
		tip.color 		= color;
		tip.type		= type;
		tip.hpValue 	= hpValue;
		tip.apValue     = apValue;
		
		otTipsArray.Add(tip);
	}
	
	/// <summary>
	/// Sync tips carry only the two sync values, leaving text, animation and color at their
	/// defaults, and share the list with display tips.
	/// </summary>
	public void addSyncOtTips(int syncHpValue, int syncApValue)
	{
		SkillTip tip = new SkillTip();
		tip.syncHpValue = syncHpValue;
		tip.syncApValue = syncApValue;
		otTipsArray.Add (tip);
	}

	public void clearOtTips()
	{
		otTipsArray.Clear();
	}
}
