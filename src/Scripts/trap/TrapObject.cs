/*
 * Base trap data: x and y, the trap process, the summon way, the combat VO and the resource, plus
 * default effect asset and animation values that subclasses override in their constructors.
 */
using UnityEngine;

public class TrapObject
{
	public int x;
	public int y;
	public TrapProcess trapProcess {set;get;}
	public TrapSummon summonWay;
	public CombatTrapVO traoVO;
	/**角色资源类*/
	public Resource roleResource;	
	public string trapEffectAssert = "common_attack_hurt";
	public string trapEffectAnimation = Constant.ROLE_ANIMATION_ATTACK;
	
	public TrapObject ()
	{
		
	}	
}
