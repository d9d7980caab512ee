/*
 * Row for one selectable friendly-battle mode. Init caches the UIComponents, and SetData keeps the
 * mode so the selection handler can read its subtype and activity id through data.
 */
using UnityEngine;
using UnityEngine.UI;

class FriendlyBattleModeCell : TableViewCell
{
	private FriendlyBattleMode _data;
	private UIComponents _uiComponents;

	public void Init()
	{
		_uiComponents = this.gameObject.GetComponent<UIComponents>();
	}

	public Image modeIcon
	{
		get
		{
			return _uiComponents.images[0];
		}
	}

	public Image infoIcon
	{
		get
		{
			return _uiComponents.images[1];
		}
	}

	public Text modeNameText
	{
		get
		{
			return _uiComponents.texts[0];
		}
	}

	public FriendlyBattleMode data
	{
		get
		{
			return _data;
		}
	}

	public void SetData(FriendlyBattleMode data)
	{
		_data = data;
		modeNameText.text = _data.name;
		UIUtils.SetSprite(modeIcon, _data.icon);
	}
}
