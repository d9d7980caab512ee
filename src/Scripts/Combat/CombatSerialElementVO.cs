/// <summary>
/// Element of a serial action, identified by type, code and id.
/// </summary>
public class CombatSerialElementVO
{
		public int type;
		public string code;
		public int id;

		public CombatSerialElementVO ()
		{
				
		}
}
