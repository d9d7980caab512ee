/*
 * Renders one guild row in the search table. InitComponent binds the child widgets by their index
 * in UIComponents and hooks the two buttons once per cell instance. RefreshCell is then called for
 * each guild shown, filling texts, badge and the apply button's state. The stored guild is what
 * both click handlers act on, so a recycled cell acts on whichever guild it was last refreshed
 * with.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildInfoItem : TableViewCell
{
	private UIComponents uiComponents;

	public Image badgeIcon;

	public Image applyImage;

	public UIText guildName;

	public UIText memberNum;

	public UIText totalLevelNum;

	public UIText contributeNum;

	public UIButton applyButton;

	public UIButton guildInfoButton;

	private UIText _totalLevelText;

	private UIText _weeklyContributeText;

	private UIText _applyText;

	private Guild _guild;

	private GuildViewModel _guildViewModel;

	/// <summary>
	/// Row height lives on the LayoutElement's minHeight; the table reads it from the template cell
	/// for every row.
	/// </summary>
	public float height
	{
		get
		{
			return GetComponent<LayoutElement>().minHeight;
		}
		set
		{
			GetComponent<LayoutElement>().minHeight = value;
		}
	}

	/// <summary>
	/// Must run before RefreshCell, because every text, image and button field is null until these
	/// index lookups fill them; the indices must match the order of the UIComponents lists on the
	/// prefab.
	/// </summary>
	public void InitComponent()
	{
		uiComponents = GetComponent<UIComponents>();
		badgeIcon = uiComponents.images[0];
		applyButton = uiComponents.buttons[0] as UIButton;
		guildInfoButton = uiComponents.buttons[1] as UIButton;
		guildName = uiComponents.texts[0] as UIText;
		memberNum = uiComponents.texts[1] as UIText;
		_totalLevelText = uiComponents.texts[2] as UIText;
		totalLevelNum = uiComponents.texts[3] as UIText;
		_weeklyContributeText = uiComponents.texts[4] as UIText;
		contributeNum = uiComponents.texts[5] as UIText;
		_applyText = uiComponents.texts[6] as UIText;
		applyImage = uiComponents.images[1];
		UIEventTriggerInScrollRect.Get(applyButton).onClick = OnClickApplyButton;
		UIEventTriggerInScrollRect.Get(guildInfoButton).onClick = OnClickGuildInfoButton;
		_guildViewModel = APIGame.viewModelManager.guildViewModel;
	}

	public void RefreshCell(Guild guildSearchVo)
	{
		_guild = guildSearchVo;
		guildName.text = guildSearchVo.name;
		totalLevelNum.text = guildSearchVo.memberStatistic.totalActorLevel.ToString();
		contributeNum.text = guildSearchVo.thisWeekDonations.ToString();
		// The member count is formatted against a fixed 50, e.g. a count of 12 shows as 12/50
		// inside the localized member string.
		memberNum.text = APIGame.LOC_TEXT("GUILD_MAIN_MEMBER", string.Format("{0}/50", guildSearchVo.memberStatistic.count));
		_weeklyContributeText.text = APIGame.LOC_TEXT("GUILD_INFO_DONATIONS_WEEKLY");
		_totalLevelText.text = APIGame.LOC_TEXT("GUILD_TOTAL_LEVEL");
		_applyText.text = APIGame.LOC_TEXT("GUILD_APPLY");
		UIUtils.SetSprite(badgeIcon, DataHelper.GetGuildIcons()[guildSearchVo.preference.iconId].icon);
		// A player who already has a guild sees no apply button at all, so the applied or normal
		// styling is skipped.
		if (_guildViewModel.IsHaveGuild())
		{
			applyButton.gameObject.SetActive(false);
			return;
		}
		applyButton.gameObject.SetActive(true);
		if (_guildViewModel.IsRecruit(guildSearchVo.id))
		{
			SetGray();
		}
		else
		{
			SetNormal();
		}
	}

	public void OnClickApplyButton(GameObject obj)
	{
		// The request callback is empty, and the analytics action below is sent as soon as the
		// request is issued, not after it succeeds.
		_guildViewModel.ApplyGuild(_guild.id, delegate
		{
		});
		APIGame.ddnaManager.SendUserAction("clan", "join");
	}

	private void OnClickGuildInfoButton(GameObject obj)
	{
		_guildViewModel.GetGuildMembers(_guild.id, delegate(object data)
		{
			APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildGetInfo_show", data, _guild);
		});
	}

	private void SetGray()
	{
		_applyText.text = APIGame.LOC_TEXT("GUILD_APPLIED");
		_applyText.StyleType = UITextStyleType.Disabled;
		UIUtils.GreyImage(applyImage);
		applyButton.interactable = false;
	}

	private void SetNormal()
	{
		_applyText.text = APIGame.LOC_TEXT("GUILD_APPLY");
		_applyText.StyleType = UITextStyleType.ButtonBlue;
		UIUtils.UnGreyImage(applyImage);
		applyButton.interactable = true;
	}
}
