/*
 * Renders a guild notice by building a localization key from the notice action and filling it with
 * actor, target and one action-specific parameter. Row height is fixed at 80.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatCellMessage : ChatCellBase {
	private Text text;

	public void Init(){
		text = this.GetComponent<UIComponents> ().texts [0];
	}

	public override void Refresh(ChatViewModel.MessageDetail _message){
		string layout = "GUILD_MESSAGE_" + _message.messageNotify.action;
		string param3 = string.Empty;
		switch (_message.messageNotify.action) {
		case "PROMOTE":
		case "DEMOTE":
			// The first '|'-separated field indexes the guild role table, e.g. an additionInfo
			// starting "2|" selects the role at index 2.
			param3 = DataHelper.GetGuildRoles () [int.Parse (_message.messageNotify.additionInfo.Split ('|') [0]) ].name;//as 职务
			break;
		case "RENAME":
			param3 = _message.messageNotify.additionInfo;//as new name
			break;
		default:
			break;
		}
		string str = APIGame.LOC_TEXT (layout, _message.messageNotify.actor.name, _message.messageNotify.target == null ? string.Empty : _message.messageNotify.target.name, param3);

		text.text = str;
	}

	public override float GetHeight(ChatViewModel.MessageDetail _message){

		return 80f;
	}

}
