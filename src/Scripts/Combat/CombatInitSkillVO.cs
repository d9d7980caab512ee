/*
 * Copies a Skill's id, resource script, type, AP cost and raw parameter JSON into a value object
 * used to set up a combat. The nested converter passes skillParams through as an untouched fsData
 * node in both directions and hands every other property to the ModelConverter base.
 */
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter=typeof(JsonConverter))]
public class CombatInitSkillVO : Model
{
		public CombatInitSkillVO ()
		{
				
		}

		public int id {get;set;}
		public string script {get;set;}
		public int type {get;set;}
		public int apCost {get;set;}
		public fsData skillParams  {get;set;} //JSON object

		public static CombatInitSkillVO TransformFromSkill(Skill skill)
		{
				CombatInitSkillVO vo = new CombatInitSkillVO();
				vo.id = skill.id;
				vo.script = skill.resource.script;
				vo.type = skill.type;
				vo.apCost = skill.apCost;
				vo.skillParams = skill.parameters;
				return vo;
		}

		#region JsonConverter

		private class JsonConverter : ModelConverter<CombatInitSkillVO>
		{
				/// <summary>
				/// A key missing from the JSON leaves the property unchanged and reports success.
				/// skillParams keeps the raw fsData so its free-form contents survive as they are.
				/// </summary>
				protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref CombatInitSkillVO model, string propName)
				{
						fsResult result = fsResult.Success;
						fsData value = null;
						if(!data.TryGetValue(propName, out value))
							return result;

						switch(propName)
						{
						case "skillParams":
								model.skillParams = value;
								break;
						default:
								result += base.DeSerializeProperty(data, ref model, propName);
								break;
						}
						return result;
				}

				/// <summary>
				/// A null skillParams goes to the base serializer. Otherwise the stored fsData node
				/// is written directly under the property name.
				/// </summary>
				protected override fsResult SerializeMember(Dictionary<string, fsData> data, System.Reflection.PropertyInfo prop, object value)
				{
						if(prop.Name == "skillParams" && value != null)
						{
								data[prop.Name] = value as fsData;
								return fsResult.Success;
						}
						return base.SerializeMember(data, prop, value);
				}
		}

		#endregion
}
