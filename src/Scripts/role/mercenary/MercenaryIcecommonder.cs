/// <summary>
/// Role with separate attack and skill arrows on a Bezier path at angle 40 and speed 40, its own
/// hurt effect for each of the three hits, and rSpeed 4.
/// </summary>
public class MercenaryIcecommonder : RoleObject
{
	public MercenaryIcecommonder ()
	{
		rSpeed = 4f;
		arrowName = "icecommonder_arrow";
		skillArrowName = "icecommonder_arrow1";
		attackHurtEffectName = "icecommonder_attack_hurt_1";
		arrowHurtEffectName = "icecommonder_attack_hurt";
		skillHurtEffectName = "icecommonder_skill_hurt";
		
		arrowSpeed = 40f;
		arrowAngle = 40f;
		
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
	}
}
