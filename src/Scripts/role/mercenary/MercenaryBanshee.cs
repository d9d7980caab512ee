/// <summary>
/// Role that fires an effect arrow on a timed Bezier path, with a 0.7 s flight and a 0.35 s delay,
/// at angle 20 with shape type 0.
/// </summary>
public class MercenaryBanshee : RoleObject
{
	public MercenaryBanshee ()
	{
		arrowName = "banshee_skill_1_arrow";
		arrowIsEffect = true;
		skillHurtEffectName = "banshee_skill_effect_hurt";
		arrowHurtEffectName = "banshee_skill_1_effect";
		
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER_TIME;
		arrowAngle = 20f;
		arrowSpeed = 20f;
		arrowTime = 0.7f;
		arrowDelayTime = 0.35f;
		rSpeed = 4f;
		arrowShapeType = 0;
	}
}
