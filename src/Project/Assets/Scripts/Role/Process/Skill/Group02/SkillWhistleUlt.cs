/*
 * Darkens the screen first, then releases one action slot when the start animation reports done;
 * other animation events are ignored.
 */
using UnityEngine;

public class SkillWhistleUlt : SkillProcess {
	public SkillWhistleUlt() : base()
	{
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL_START;
	}

	public override void OnPlay () 
	{
		CoverBlackEffect();
	}
	public override void OnFrameEventOther(string eventName, int roleId, object param = null)
	{
		if(eventName.Equals(Constant.ROLE_ANIMATION_SKILL_START))
		{
			this.SetActionCount(-1, eventName + "播放完毕: "+roleId);
		}
	}
}
