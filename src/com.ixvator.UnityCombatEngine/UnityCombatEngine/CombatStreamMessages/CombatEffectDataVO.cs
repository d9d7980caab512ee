/*
 * Holds one effect entry as a numeric type and a loosely typed value, plus a FullSerializer
 * converter that picks the JSON shape of the value from the type. Skill, buff, tag and trap hurt
 * types carry a nested action object. A fixed group of movement, animation, resurgence and summon
 * types carries a string. Every other type carries an integer. Serializing and deserializing test
 * the same type lists, so a type added to one list must also be added to the other.
 */
using System.Collections.Generic;
using System;
using FullSerializer;

/// <summary>
/// Sends FullSerializer through CombatEffectDataVOConverter instead of default member handling.
/// </summary>
[fsObject(Converter=typeof(CombatEffectDataVOConverter))]
public class CombatEffectDataVO {

    public CombatEffectDataVO(){}

    public int type{get; set;}
    public System.Object value{get; set;}
}

public class CombatEffectDataVOConverter : ModelConverter<CombatEffectDataVO>{

    protected override fsResult DoSerialize (CombatEffectDataVO model, Dictionary<string, fsData> serialized){
        fsResult result = fsResult.Success;
        result += SerializeMember(serialized, null, "type", model.type);
        // The as casts yield null when value holds a class other than the one the type implies,
        // and in that case null is written.
        if(model.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_EFFECT || model.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_HURT || model.type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_STRIKE){
            result += SerializeMember<CombatActionSkillVO>(serialized, null, "value", model.value as CombatActionSkillVO);
        }
        else if(model.type == CombatConstant.COMBAT_ACTION_EFFECT_BUFF_ON_HURT){
            result += SerializeMember<CombatActionBuffVO>(serialized, null, "value", model.value as CombatActionBuffVO);
        }
        else if(model.type == CombatConstant.COMBAT_ACTION_EFFECT_TAG_ON_HURT){
            result += SerializeMember<CombatActionTagVO>(serialized, null, "value", model.value as CombatActionTagVO);
        }
        else if(model.type == CombatConstant.COMBAT_ACTION_EFFECT_TRAP_ON_HURT){
            result += SerializeMember<CombatActionTrapVO>(serialized, null, "value", model.value as CombatActionTrapVO);
        }
        else if (model.type == CombatConstant.COMBAT_ACTION_EFFECT_FORCE_MOVE
            || model.type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_ATTACK_HURT
            || model.type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_START 
            || model.type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_EFFECT 
            || model.type == CombatConstant.COMBAT_ACTION_EFFECT_RESURGENCE
            || model.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_ROLE
            || model.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_TRAP
            || model.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_TRAP_WITH_ANIMATION
            || model.type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_RESERVE){
            // value must not be null for these types, because ToString is called on it directly.
            result += SerializeMember<string>(serialized, null, "value", model.value.ToString());
        }
        else{
            // Any type not listed above is written as the int that Utils.CheckInt returns.
            result += SerializeMember<int>(serialized, null, "value", Utils.CheckInt(model.value));
        }
        return result;
    }

	/// <summary>
	/// Runs once per property. A missing or JSON-null property leaves the model's field at its
	/// default and still returns success.
	/// </summary>
	protected override fsResult DeSerializeProperty (Dictionary<string, fsData> data, ref CombatEffectDataVO model, string propName)
	{
		fsResult result = fsResult.Success;
		fsData propData = null;
		if (!data.TryGetValue (propName, out propData) || propData == null || propData.IsNull) {
            return result;
		}

		switch (propName) {
		case "value":
			{
                // The type is read from the raw data, not from model.type, so value decodes
                // correctly whichever property is handled first. Data without a type key makes
                // this lookup throw.
                int type = (int)data["type"].AsInt64;
                if(type ==CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_EFFECT || type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_HURT || type == CombatConstant.COMBAT_ACTION_EFFECT_SKILL_ON_STRIKE){
                    model.value = JSON.Decode<CombatActionSkillVO>(propData);
                }
                else if(type == CombatConstant.COMBAT_ACTION_EFFECT_BUFF_ON_HURT){
                    model.value = JSON.Decode<CombatActionBuffVO>(propData);
                }
                else if(type == CombatConstant.COMBAT_ACTION_EFFECT_TAG_ON_HURT){
                    model.value = JSON.Decode<CombatActionTagVO>(propData);
                }
                else if(type == CombatConstant.COMBAT_ACTION_EFFECT_TRAP_ON_HURT){
                    model.value = JSON.Decode<CombatActionTrapVO>(propData);
                }
                else if (type == CombatConstant.COMBAT_ACTION_EFFECT_FORCE_MOVE||
                    type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_ATTACK_HURT
                    || type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_START
                    || type == CombatConstant.COMBAT_ACTION_EFFECT_ANIMATION_EFFECT_ON_SKILL_EFFECT
                    || type == CombatConstant.COMBAT_ACTION_EFFECT_RESURGENCE
                    || type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_ROLE
                    || type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_TRAP
                    || type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_TRAP_WITH_ANIMATION
                    || type == CombatConstant.COMBAT_ACTION_EFFECT_SUMMON_RESERVE){
                    model.value = propData.AsString;
                }
                else{
                    // Integer-valued types are stored as a boxed int, narrowed from the 64-bit
                    // JSON number.
                    model.value = (int)propData.AsInt64;
                }
			}
			break;
		default:
			// Other properties, including type, use the base model handling.
			result += base.DeSerializeProperty (data, ref model, propName);
			break;
		}
		return result;
	}


}
