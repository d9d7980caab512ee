/// <summary>
/// Uses the default creation and plays a sound before the default two-step removal.
/// </summary>
public class BuffElectricArmor1 : BuffProcess
{
	public BuffElectricArmor1 ()
	{
		buffCode = "BuffElectricArmor1";
	}

	public override void RemoveBuff ()
	{
		combatDelegate.PlaySound (attack, "jungleshaman_buff_electric_armor_01");
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		combatDelegate.RemoveBuffFromCombatRole (attack, buffCode);
	}
}
