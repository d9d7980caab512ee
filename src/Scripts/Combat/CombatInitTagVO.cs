/// <summary>
/// Copies a Tag's id and its resource script into a combat setup entry.
/// </summary>
public class CombatInitTagVO
{
		public int id {get;set;}
		public string script {get;set;}

		public static CombatInitTagVO TransformFromTag(Tag tag)
		{
				CombatInitTagVO vo = new CombatInitTagVO();
				vo.id = tag.id;
				vo.script = tag.resource.script;
				return vo;
		}
}
