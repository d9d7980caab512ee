/// <summary>
/// Role that fires an effect arrow of the line type at speed 20 and angle 25, sets shape type 1
/// explicitly, and has its own hurt effects and rSpeed 4.
/// </summary>
public class MercenaryLion : RoleObject
{
		public MercenaryLion ()
		{
			arrowName = "lion_skill_1_arrow";
			arrowIsEffect = true;
			arrowSpeed = 20f;
			arrowAngle = 25f;
						
			arrowType = Constant.FLY_ARROW_TYPE_TO_LINE;
			
			arrowShapeType = 1;
			
			attackHurtEffectName = "lion_attack_hurt";
			skillHurtEffectName = "lion_skill_hurt";
			rSpeed = 4f;
		}
}
