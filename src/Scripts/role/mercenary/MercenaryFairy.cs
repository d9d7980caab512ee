/// <summary>
/// Role that fires an effect arrow on a Bezier path at speed 20 and angle 0, with shape type 0, its
/// own hurt effects and rSpeed 4.
/// </summary>
public class MercenaryFairy : RoleObject
{
	public MercenaryFairy ()
	{		
		attackHurtEffectName = "fairy_attack_1_hurt";
		skillHurtEffectName = "fairy_attack_hurt";
		arrowHurtEffectName = "fairy_attack_hurt";
		arrowName = "fairy_attack_arrow";
		arrowIsEffect = true;
		arrowSpeed = 20f;		
		arrowAngle = 0f;		
		arrowType = Constant.FLY_ARROW_TYPE_TO_BEZIER;	
		
		arrowShapeType = 0;
		rSpeed = 4f;
	}
	
}
