/*
 * Drives one row of the chat table. Init attaches seven per-type message views and two head views
 * to child objects listed in UIComponents. Refresh shows only the view whose index equals the
 * message's messageType, and the head that matches its headType. GetHeight asks that same view for
 * the row height, so Init must run before Refresh or GetHeight. GetTimeStr is the time formatter
 * shared by the per-type views.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChatCell : TableViewCell {
	ChatHead myHead;
	ChatHead othersHead;

	/// <summary>
	/// Indexed by the integer value of messageType: 0-2 are own chat, share and donate; 3 is the
	/// notice view; 4-6 are others' chat, share and donate.
	/// </summary>
	ChatCellBase[] cells = new ChatCellBase[7];

	/// <summary>
	/// The two Text arguments go only to the chat views, which use them in GetHeight to measure
	/// message text.
	/// </summary>
	public void Init(Text _myTestText, Text _othersTestText){
		UIComponents components = this.GetComponent<UIComponents> ();

		ChatCellMyChat chat = components.objs[0].AddComponent<ChatCellMyChat>();
		chat.Init (_myTestText);
		cells [0] = chat;

		ChatCellMyShare share = components.objs [1].AddComponent<ChatCellMyShare> ();
		share.Init ();
		cells [1] = share;

		ChatCellMyDonate donate = components.objs [2].AddComponent<ChatCellMyDonate> ();
		donate.Init ();
		cells [2] = donate;

		ChatCellMessage message = components.objs [3].AddComponent<ChatCellMessage> ();
		message.Init ();
		cells [3] = message;

		ChatCellOthersChat chatOthers = components.objs [4].AddComponent<ChatCellOthersChat> ();
		chatOthers.Init (_othersTestText);
		cells [4] = chatOthers;

		ChatCellOthersShare shareOthers = components.objs [5].AddComponent<ChatCellOthersShare> ();
		shareOthers.Init ();
		cells [5] = shareOthers;

		ChatCellOthersDonate donateOthers = components.objs [6].AddComponent<ChatCellOthersDonate> ();
		donateOthers.Init ();
		cells [6] = donateOthers;

		myHead = components.objs[7].AddComponent<ChatHead>();
		myHead.Init ();
		othersHead = components.objs[8].AddComponent<ChatHead>();
		othersHead.Init ();
	}

	public void Refresh(ChatViewModel.MessageDetail _message){

        int type = (int)_message.messageType;
        for (int i = 0; i < 7; i++)
        {
            if (i == type)
            {
                cells[i].gameObject.SetActive(true);
            }
            else if (cells[i] != null)
            {
                cells[i].gameObject.SetActive(false);
            }
        }

        cells[type].Refresh(_message);
		
		switch (_message.headType) {
		case ChatViewModel.HeadType.MY:
			myHead.gameObject.SetActive (true);
			othersHead.gameObject.SetActive (false);
			// Own messages use the local actor's current face, country, level and title, not the
			// sender data in the message.
			myHead.Refresh (GameData.actor.face.id, GameData.actor.country, GameData.actor.level, GameData.actor.title.id);
			break;
		case ChatViewModel.HeadType.OTHERS:
			myHead.gameObject.SetActive (false);
			othersHead.gameObject.SetActive (true);
			othersHead.Refresh (_message.senderData.face, _message.senderData.country, _message.senderData.level, _message.senderData.title);
			break;
		default://消息类型
			myHead.gameObject.SetActive (false);
			othersHead.gameObject.SetActive (false);
			break;
		}
	}

	public float GetHeight(ChatViewModel.MessageDetail _message){
		int type = (int) _message.messageType;
		float height = cells[type].GetHeight(_message);
		return height;
	}

	public static string GetTimeStr(ChatViewModel.MessageDetail _message){
		string result;
		DateTime serverTime = DateTime.Now;
		// Offsets the local clock by sendTime minus the current server time, e.g. a message sent
		// 90000 ms before server now shows 90 seconds before local now.
		DateTime showTime = serverTime.AddMilliseconds (_message.sendTime - TimeUtil.ServerMilliseconds);
		// The same local calendar day shows hours and minutes; any other day shows the date.
		if (showTime.Date == DateTime.Now.Date) {//当天
			result = showTime.ToString ("HH:mm");
		} else {
			result = showTime.ToString ("yyyy-MM-dd");
		}

		return result;
	}

}
