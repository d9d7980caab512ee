	/// <summary>
	/// Data for one floating number: text, animation, color and hp, ap or sync values.
	/// </summary>
	public class SkillTip
	{
		public string			text;
		public BloodTextAnim	playAnim;
		public BloodTextColor	color;
		public int				type;
		public int				hpValue;
		public int				apValue;
		public int				syncHpValue;
		public int				syncApValue;

		public SkillTip()
		{
		}
	}
