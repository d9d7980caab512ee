/*
 * Row for a match another player started and is waiting in. It shows the mode icon, the starter's
 * name, the mode name and a 'starting' label whose dots cycle each second on a repeating timer.
 * SetData clears any old timer before starting one and OnDisable clears it, so a reused or hidden
 * cell runs at most one.
 */
using UnityEngine;
using UnityEngine.UI;

class FriendlyBattleWaitingCell : TableViewCell
{
	UIComponents _uiComponents;
	private Image _icon;
	private Text _startingText;
	private long _startingAnimationTimerId;

	public Button joinButton { get; private set; }

	public void Init() {
		_uiComponents = this.gameObject.GetComponent<UIComponents>();

		_icon = _uiComponents.images [0];
		joinButton = _uiComponents.buttons [0];

		_startingText = _uiComponents.texts [2];
		_startingText.text = string.Empty;

		_uiComponents.texts[3].text = APIGame.LOC_TEXT("COMMON_JOIN");
	}

	private void OnDisable()
	{
		Utils.ClearInterval(_startingAnimationTimerId);
		_startingAnimationTimerId = 0;
	}

	public void SetData(GuildFriendlyBattleMatch battleMatch, FriendlyBattleMode battleMode) {
		UIUtils.SetSprite(_icon, battleMode.icon);

		_uiComponents.texts [0].text = battleMatch.actor.name;
		_uiComponents.texts[1].text = battleMode.name;

		int counter = 1;
		string content = APIGame.LOC_TEXT("FRIENDLY_BATTLE_STARTING");
		_startingText.text = content;
		Utils.ClearInterval(_startingAnimationTimerId);
		_startingAnimationTimerId = Utils.SetInterval(() => {
			// Same cycle as the container's waiting text: '.', '..', '...', then no dots, starting
			// over.
			_startingText.text = content + new string('.', counter % 4);
			counter++;
			if (counter == 4)
			{
				counter = 0;
			}
		}, 1f);
	}
}
