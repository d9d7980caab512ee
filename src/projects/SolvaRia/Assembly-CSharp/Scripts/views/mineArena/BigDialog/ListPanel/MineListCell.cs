/*
 * Shows one row of the mine floor list. Initialize resolves the widgets by fixed index, taking
 * level, face and frame from a nested UIComponents on the player head. UpdatePrefab fills them
 * from a SegPvpFloorVO: floor number, output rate, and the occupying actor's name, guild, level,
 * face and flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

class MineListCell : TableViewCell
{
	private MineListView _mineListView;
	private UIComponents _uicomponents;
	private UIText _layerNum;
	private UIText _preMinOutPut;
	private UIText _playerName;
	private UIText _guildName;
	private Image _guildImage;
	private GameObject _playerHead;
	private UIText _level;
	private Image _headImage;
	private Image _flag;
	private Image _headFram;

	private int _row;

	private SegPvpFloorVO _floorVo;

	public MineListCell()
	{
	}

	public void Initialize(GameObject go, MineListView mineListView)
	{
		_uicomponents = go.GetComponent<UIComponents>();
		_mineListView = mineListView;

		InitComponets();
	}

	private void InitComponets()
	{
		_layerNum = _uicomponents.texts[0] as UIText;
		_preMinOutPut = _uicomponents.texts[1] as UIText;
		_playerName = _uicomponents.texts[2] as UIText;
		_guildName = _uicomponents.texts[3] as UIText;

		_flag = _uicomponents.images[0];
		_guildImage = _uicomponents.images[1];

		_playerHead = _uicomponents.objs[0];
		// Level, face and frame live in the player head's own UIComponents, at texts[0], images[0]
		// and images[2].
		_level = _playerHead.GetComponent<UIComponents>().texts[0] as UIText;
		_headImage = _playerHead.GetComponent<UIComponents>().images[0];
		_headFram = _playerHead.GetComponent<UIComponents>().images[2];
	}

	public void UpdatePrefab(SegPvpFloorVO floorvo, int rowNum)
	{
		_row = rowNum;
		_floorVo = floorvo;
		_layerNum.text = _floorVo.num.ToString();
		// Output rate goes through the localized format MINE_ARENA_003 with resourceSpeed as its
		// argument.
		_preMinOutPut.text = APIGame.LOC_TEXT("MINE_ARENA_003", _floorVo.resourceSpeed);
		_playerName.text = _floorVo.actor.name;
		// A guildIcon that is null, empty or the string "0" counts as no guild: the fallback name
		// shows and the icon is hidden.
		if (string.IsNullOrEmpty(_floorVo.actor.guildIcon) || "0".Equals(_floorVo.actor.guildIcon))
		{
			_guildName.text = APIGame.LOC_TEXT("ARENA_TEXT_44");
			_guildImage.gameObject.SetActive(false);
		}
		else
		{
			_guildImage.gameObject.SetActive(true);
			_guildName.text = _floorVo.actor.guildName;
			UIUtils.SetSprite(_guildImage, _floorVo.actor.GuildIcon.icon);
		}
		_level.text = _floorVo.actor.level.ToString();
		UIUtils.SetSprite(_headImage, _floorVo.actor.actorFace.resource.icon);
		UIUtils.SetSprite(_flag,_floorVo.actor.actorCountry.icon);
	}
}
