/// <summary>
/// Uses the default creation and plays a sound before the default two-step removal.
/// </summary>
public class BuffElectricArmor3 : BuffProcess
{
	public BuffElectricArmor3 ()
	{
		buffCode = "BuffElectricArmor3";
	}

	public override void RemoveBuff ()
	{
		combatDelegate.PlaySound (attack, "jungleshaman_buff_electric_armor_01");
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		combatDelegate.RemoveBuffFromCombatRole (attack, buffCode);
	}
}
