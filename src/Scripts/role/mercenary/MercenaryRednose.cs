/// <summary>
/// Role with separate effect arrows for attack and skill on a Bezier path at angle 40 and speed 40,
/// with shape type 0 and rSpeed 4.
/// </summary>
public class MercenaryRednose : RoleObject
{
	public MercenaryRednose ()
	{
		arrowIsEffect = true;
		arrowName = "rednose_attack_arrow";
		arrowHurtEffectName = "rednose_attack_arrow_hurt";
		skillArrowName = "rednose_skill_1_arrow";
		skillHurtEffectName = "rednose_skill_hurt";
		arrowShapeType = 0;
		arrowSpeed = 40f;
		arrowAngle = 40f;
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;
		rSpeed = 4f;
	}
}
