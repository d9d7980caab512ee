/*
 * Big modal dialog listing every guild icon as a clickable badge; each icon becomes a
 * GuildSelectCell cloned from one prefab image into the scroll content, and picking one is handled
 * by the cell.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildSelectBadgeView : BigDialog
{
	public const string UI_RES_NAME = "GuildSelectBadgePanel";

	private UIButton _closeButton;

	private UIText _selectBadgeText;

	private ScrollRect _scrollRect;

	private Image _prefabImage;

	private List<GuildIcon> _guildIcons;

	public override void Init()
	{
		base.Init();
		viewParams.viewType = ViewType.MODAL_DIALOG_BIG;
		InitComponent();
	}

	private void InitComponent()
	{
		_scrollRect = uiComponents.scrollRects[0];
		_closeButton = uiComponents.buttons[0] as UIButton;
		_selectBadgeText = uiComponents.texts[0] as UIText;
		_prefabImage = uiComponents.images[0];
		_guildIcons = new List<GuildIcon>();
		// Clones are made while the prefab is still active, so they stay visible after the prefab
		// itself is hidden below.
		foreach (KeyValuePair<int, GuildIcon> guildIcon in DataHelper.GetGuildIcons())
		{
			_guildIcons.Add(guildIcon.Value);
			// The cell is not stored here; the onClick handler it registers on its clone refers
			// back to it.
			var guildSelectCell = new GuildSelectCell(guildIcon.Value, _prefabImage.gameObject, _scrollRect.content.transform);
		}
		_prefabImage.gameObject.SetActive(false);
		_selectBadgeText.text = APIGame.LOC_TEXT("GUILD_SELECT_BADGE");
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_closeButton).onClick = Close;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_closeButton).onClick = null;
	}
}
