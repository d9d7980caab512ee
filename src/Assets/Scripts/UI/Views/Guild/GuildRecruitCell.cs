/*
 * One row of the guild application list. It shows an applicant's name, level, hero levels,
 * portrait and flag, with deny, accept and profile buttons. The owning table calls InitComponent
 * once on each new clone before any RefreshCell. Because cells are reused for different rows,
 * RefreshCell stores the current application so the click handlers always act on the applicant the
 * row shows at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildRecruitCell : TableViewCell
{
    public UIComponents uiComponents;

    private UIButton _denyButton;                                                                                                                                       //拒绝申请
    private UIButton _acceptButton;                                                                                                                                     //同意申请
    private UIButton _playerInfoButton;                                                                                                                                 //玩家信息


    private UIText _playerNameText;
    private UIText _heroesLevelText;
    private UIText _levelNameText;
    private UIText _denyText;
    private UIText _acceptText;

    private UIText _level;

    private Image _headImage;
    private Image _headFrameImage;
    private Image _flagImage;

    private GuildApplication _guildApplication;

    #region

    /// <summary>
    /// Widgets are resolved by fixed slot, and handlers are bound once per instance; reused cells
    /// keep these bindings and only get RefreshCell again.
    /// </summary>
    public void InitComponent()
    {
        uiComponents = GetComponent<UIComponents>();
        _denyButton = uiComponents.buttons[0] as UIButton;
        _acceptButton = uiComponents.buttons[1] as UIButton;
        _playerInfoButton = uiComponents.buttons[2] as UIButton;

        _playerNameText = uiComponents.texts[0] as UIText;
        _heroesLevelText = uiComponents.texts[1] as UIText;
        _levelNameText = uiComponents.texts[2] as UIText;
        _denyText = uiComponents.texts[3] as UIText;
        _acceptText = uiComponents.texts[4] as UIText;

        _flagImage = uiComponents.images[0];
        UIComponents headComponents = uiComponents.objs[0].GetComponent<UIComponents>();
        _level = headComponents.texts[0] as UIText;
        _headImage = headComponents.images[0];
        _headFrameImage = headComponents.images[1];

        UIEventTriggerInScrollRect.Get(_denyButton).onClick = OnClickDeny;
        UIEventTriggerInScrollRect.Get(_acceptButton).onClick = OnClickAccept;
        UIEventTriggerInScrollRect.Get(_playerInfoButton).onClick = OnClickPlayerInfo;

        _heroesLevelText.text = APIGame.LOC_TEXT("GUILD_INFO_HERO_LEVELS");
        _denyText.text = APIGame.LOC_TEXT("GUILD_RECRUIT_DENY");
        _acceptText.text = APIGame.LOC_TEXT("GUILD_RECRUIT_ACCEPT");
    }
    #endregion
    /// <summary>
    /// Overwrites the stored application on every call so that a reused cell's buttons target the
    /// new row's applicant.
    /// </summary>
    public void RefreshCell(GuildApplication vo)
    {
        this._guildApplication = vo;
        _playerNameText.text = vo.applicant.name;
        _level.text = vo.applicant.level.ToString();
        // The mercenaryLevels count goes here, while _heroesLevelText keeps its fixed localized
        // caption from InitComponent.
        _levelNameText.text = vo.applicant.mercenaryLevels.ToString();
        UIUtils.SetSprite(_headImage, vo.applicant.face.resource.icon);
        UIUtils.SetSprite(_flagImage, vo.applicant.country.icon);
    }

    #region
    /// <summary>
    /// The completion callback is empty, so the cell does nothing itself after the deny request.
    /// </summary>
    private void OnClickDeny(GameObject obj)
    {
        APIGame.viewModelManager.guildViewModel.ProcessGuildApplicaton(_guildApplication.applicant.id, false, delegate() {
        });
    }

    /// <summary>
    /// Same request with true to accept, again with an empty callback.
    /// </summary>
    private void OnClickAccept(GameObject obj)
    {
        APIGame.viewModelManager.guildViewModel.ProcessGuildApplicaton(_guildApplication.applicant.id, true, delegate() {
        });
    }

    private void OnClickPlayerInfo(GameObject obj)
    {
        // Sends the stored application as payload to GuildModule under
        // "GuildPlayerProfileView_show", which matches the GuildApplication branch of the profile
        // view's RefreshData.
        APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildPlayerProfileView_show", _guildApplication);
    }
    #endregion

    #region public set and get
    /// <summary>
    /// Reads and writes the LayoutElement's minHeight; GuildRecruitView uses the template's value
    /// as every row's height, so that component must exist on the cell.
    /// </summary>
    public float height
    {
        get { return this.GetComponent<LayoutElement>().minHeight; }
        set { this.GetComponent<LayoutElement>().minHeight = value; }
    }
    #endregion
}
