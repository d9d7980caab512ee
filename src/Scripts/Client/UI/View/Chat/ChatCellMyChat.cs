/*
 * Shows the local player's chat text and time. On the FixedUpdate after each Refresh it resizes
 * the text to its preferred height and the row to that height plus 80. GetHeight predicts the same
 * value with the shared measuring Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatCellMyChat : ChatCellBase {
	private const float heightFix = 80;
	private Text playerName;
	private Text time;
	private Text text;

	private Text testText;

	private bool refresh;

	public void Init(Text _testText){
		UIComponents components = this.GetComponent<UIComponents> ();
		playerName = components.texts[0];
		time = components.texts[1];
		text = components.texts[2];
		playerName.text = APIGame.LOC_TEXT ("CHAT_001");
		testText = _testText;
	}

	public override void Refresh(ChatViewModel.MessageDetail _message){
		text.text = _message.messageChat.data;

		refresh = true;
		time.text = ChatCell.GetTimeStr (_message);
	}

	void FixedUpdate(){
		if (refresh) {
			float height = text.preferredHeight;
			Log.Debug ("Text length: " + text.text.Length + " <=> " + "Text Height: " + height+ "： " + text.pixelsPerUnit);
			text.rectTransform.sizeDelta = new Vector2 (text.rectTransform.sizeDelta.x, height);
			(this.transform as RectTransform).sizeDelta = new Vector2 ((this.transform as RectTransform).sizeDelta.x, height + heightFix);
			refresh = false;
		}
	}

	public override float GetHeight(ChatViewModel.MessageDetail _message){
		testText.text = _message.messageChat.data;
		// E.g. a measured preferredHeight of 40 gives 120, matching the size FixedUpdate later
		// applies to the row.
		return testText.preferredHeight + heightFix;
	}
}
