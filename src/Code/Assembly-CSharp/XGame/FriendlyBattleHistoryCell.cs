/*
 * Row view for one finished friendly battle. Init must run once before SetData: it caches the
 * cell's UIComponents, both buttons and the sub-components of the attacker (a) and defender (b)
 * panels. SetData then fills the mode icon, the mode name, the local time and each side's name,
 * guild, face and title.
 */
using UnityEngine;
using UnityEngine.UI;

class FriendlyBattleHistoryCell : TableViewCell
{
	UIComponents _uiComponents;

	public UIComponents aComponents { get; private set; }

	public UIComponents bComponents { get; private set; }

	public Button detailButton { get; private set; }

	public Button watchButton { get; private set; }

	public void Init()
	{
		_uiComponents = this.gameObject.GetComponent<UIComponents>();

		detailButton = _uiComponents.buttons [0];
		watchButton = _uiComponents.buttons [1];

		aComponents = _uiComponents.objs[0].GetComponent<UIComponents>();
		bComponents = _uiComponents.objs[1].GetComponent<UIComponents>();

		_uiComponents.texts[2].text = APIGame.LOC_TEXT("COMMON_DETAIL");
		_uiComponents.texts[3].text = APIGame.LOC_TEXT("COMMON_WATCH");
	}

	public void SetModeIcon(string imageName)
	{
		UIUtils.SetSprite(_uiComponents.images[0], imageName);
		UIUtils.SetSprite(_uiComponents.images[1], imageName);
	}

	public Text titleText {
		get {
			return _uiComponents.texts[0];
		}
	}

	public Text timeText {
		get {
			return _uiComponents.texts[1];
		}
	}

	public void SetData(GuildFriendlyBattleResult battleResult)
	{
		// The same icon is set on both mode images.
		SetModeIcon(battleResult.mode.icon);
		titleText.text = battleResult.mode.name;
		timeText.text = TimeUtil.FormatLocalTime(battleResult.time, "yyyy-MM-dd HH:mm:ss");

		aComponents.texts[0].text = battleResult.attacker.name;
		aComponents.texts[1].text = battleResult.attacker.guildName;
		UIUtils.SetSprite(aComponents.images[0], battleResult.attacker.actorFace.resource.icon);
		UIUtils.SetSprite(aComponents.images[1], battleResult.attacker.actorTitle.resource.icon);

		bComponents.texts[0].text = battleResult.defender.name;
		bComponents.texts[1].text = battleResult.defender.guildName;
		UIUtils.SetSprite(bComponents.images[0], battleResult.defender.actorFace.resource.icon);
		UIUtils.SetSprite(bComponents.images[1], battleResult.defender.actorTitle.resource.icon);
		// The defender's face is mirrored only while its x scale is positive, so a reused cell
		// that is already flipped is not flipped back.
		if (bComponents.images[0].transform.localScale.x > 0f)
		{
			UIUtils.FlipX(bComponents.images[0].transform);
		}
	}
}
