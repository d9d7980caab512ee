/*
 * Shows one player's profile in a big modal dialog, filled either from a pending guild application
 * or from an existing member's guild record. Init resolves the child widgets by fixed slot and
 * builds four stat rows once. RefreshData then chooses a branch by the runtime type of its
 * argument: first it toggles the sections and buttons and sets the header, then it writes four
 * stat values into those rows. The record or application passed in last stays in a field, and the
 * click handlers read it later. They send promote, expel, demote, accept or deny requests through
 * the shared guild view model. Each completion callback closes the dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公会成员个人信息界面
/// </summary>
public class GuildPlayerProfileView : BigDialog
{
    public const string UI_RES_NAME = "GuildPlayerProfilePanel";

    private UIButton _closeButton;                                                                                                                                      //关闭按钮

    private UIText _titleText;
    private UIText _playerNameText;
    private UIText _playerIdText;
    private UIText _dataText;
    private UIText _strongesstHeroText;
    private UIText _guildNameText;
    private UIText _guildPositionText;
    private UIText _notJoinedText;
    private UIText _levelText;
    private Image _guildBadge;
    private Image _headImage;
    private Image _headFrame;
    private Image _flagImage;

    private GameObject _buttonList;
    private GameObject _playerHead;
    private GameObject _dataItemLayout;
    private GameObject _strongestHeroLayout;
    private GameObject _haveJoinedGuild;
    private GameObject _notJoinedGuild;

    private GameObject _guildPlayerDataItem;
    private GameObject _formationHeroItem;

    /// <summary>
    /// One entry per key in strs, created in InitComponent in the same order, so row i always shows
    /// strs[i] as its label and values[i] as its value.
    /// </summary>
    private List<UIComponents> _properityGameobjecs = new List<UIComponents>();

    private UIComponents _buttonListUiComponents;
    private UIButton _appointmentMasterButton;                                                                                                                          //任命队长按钮
    private UIButton _dismissElderButton;                                                                                                                               //罢免队长按钮
    private UIButton _kickoutButton;                                                                                                                                    //踢出公会按钮
    private UIButton _denyButton;                                                                                                                                       //拒绝申请按钮
    private UIButton _acceptButton;                                                                                                                                     //同意申请按钮


    private UIText _appointmentMasterText;
    private UIText _dissmissElderText;
    private UIText _kickoutText;
    private UIText _denyText;
    private UIText _acceptText;

    private GuildApplication _guildApplication;
    private ActorGuildRecord _actorGuildRecord;
    private GuildViewModel _guildViewModel;

    /// <summary>
    /// Localization keys for the four stat rows. Their order fixes which values slot each refresh
    /// method fills: 0 hero levels, 1 weekly donations, 2 total donations, 3 ladder score.
    /// </summary>
    private string[] strs = new string[] { "GUILD_INFO_HERO_LEVELS", "GUILD_INFO_DONATIONS_WEEKLY", "GUILD_INFO_DONATIONS_TOTAL", "GUILD_INFO_LADDER_SCORE" };

    /// <summary>
    /// Scratch buffer of display strings, fully overwritten on every refresh; its length must match
    /// strs because both refresh loops index it by strs.Length.
    /// </summary>
    private string[] values = new string[4];

    /// <summary>
    /// InitComponent must run before the two localized texts are written, because _notJoinedText
    /// and _titleText stay null until it assigns them.
    /// </summary>
    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_DIALOG_BIG;
        InitComponent();
        _guildViewModel = APIGame.viewModelManager.guildViewModel;
        _notJoinedText.text = APIGame.LOC_TEXT("GUILD_NOT_JOINED");
        _titleText.text = APIGame.LOC_TEXT("GUILD_PROFILE_PLAYERPROFILE");
    }

    /// <summary>
    /// Every widget is looked up by its fixed index in the prefab's UIComponents lists, so changing
    /// the slot order in the prefab would wire these fields to the wrong objects.
    /// </summary>
    private void InitComponent()
    {
        _closeButton = uiComponents.buttons[0] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _playerNameText = uiComponents.texts[1] as UIText;
        _playerIdText = uiComponents.texts[2] as UIText;
        _dataText = uiComponents.texts[3] as UIText;
        _strongesstHeroText = uiComponents.texts[4] as UIText;
        _guildNameText = uiComponents.texts[5] as UIText;
        _guildPositionText = uiComponents.texts[6] as UIText;
        _notJoinedText = uiComponents.texts[7] as UIText;
        _guildBadge = uiComponents.images[0];
        _flagImage = uiComponents.images[1];

        _buttonList = uiComponents.objs[0];
        _buttonListUiComponents = _buttonList.GetComponent<UIComponents>();
        _appointmentMasterButton = _buttonListUiComponents.buttons[0] as UIButton;
        _dismissElderButton = _buttonListUiComponents.buttons[1] as UIButton;
        _kickoutButton = _buttonListUiComponents.buttons[2] as UIButton;
        _denyButton = _buttonListUiComponents.buttons[3] as UIButton;
        _acceptButton = _buttonListUiComponents.buttons[4] as UIButton;

        _appointmentMasterText = _buttonListUiComponents.texts[0] as UIText;
        _dissmissElderText = _buttonListUiComponents.texts[1] as UIText;
        _kickoutText = _buttonListUiComponents.texts[2] as UIText;
        _denyText = _buttonListUiComponents.texts[3] as UIText;
        _acceptText = _buttonListUiComponents.texts[4] as UIText;

        _playerHead = uiComponents.objs[1];
        UIComponents headCom = _playerHead.GetComponent<UIComponents>();
        _headImage = headCom.images[0];
        // The frame comes from head image slot 2; slot 1 is not read here.
        _headFrame = headCom.images[2];
        _levelText = headCom.texts[0] as UIText;

        _dataItemLayout = uiComponents.objs[2];
        _strongestHeroLayout = uiComponents.objs[3];
        _haveJoinedGuild = uiComponents.objs[4];
        _notJoinedGuild = uiComponents.objs[5];
        // Both templates are hidden and moved under the dialog itself, so they are never shown as
        // rows but can still be cloned.
        _guildPlayerDataItem = uiComponents.objs[6];
        _guildPlayerDataItem.gameObject.SetActive(false);
        _guildPlayerDataItem.transform.SetParent(this.transform);
        _formationHeroItem = uiComponents.objs[7];
        _formationHeroItem.gameObject.SetActive(false);
        _formationHeroItem.transform.SetParent(this.transform);
        GameObject tempObj = null;
        UIComponents tempUiComponets = null;
        // Clones the data-item template once per stat key, four rows, at init. Later refreshes
        // only rewrite the texts of these rows and never add or destroy any.
        for (int i = 0; i < strs.Length; i++)
        {
            tempObj = Instantiate(_guildPlayerDataItem, _dataItemLayout.transform);
            tempObj.SetActive(true);
            tempUiComponets = tempObj.GetComponent<UIComponents>();
            _properityGameobjecs.Add(tempUiComponets);
        }

        _dataText.text = APIGame.LOC_TEXT("GUILD_PROFILE_DATA");
        _denyText.text = APIGame.LOC_TEXT("GUILD_RECRUIT_DENY");
        _acceptText.text = APIGame.LOC_TEXT("GUILD_RECRUIT_ACCEPT");
    }

    /// <summary>
    /// Any argument that is neither a GuildApplication nor an ActorGuildRecord leaves the previous
    /// contents and button states in place.
    /// </summary>
    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        if (data is GuildApplication)
        {
            _guildApplication = data as GuildApplication;
            InitByGuildApplication();
            RefreshDataByGuildApplication();
        }
        else if (data is ActorGuildRecord)
        {
            _actorGuildRecord = data as ActorGuildRecord;
            InitByActorGuildRecord();
            RefreshDataByActorGuildRecord();
        }
        // The strongest-hero caption is hidden on every refresh, whichever branch ran.
        _strongesstHeroText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applicant mode: the not-joined section replaces the guild details, promote and demote are
    /// hidden, and accept and deny are shown. The kick-out button's visibility is not changed here.
    /// </summary>
    private void InitByGuildApplication()
    {
        _haveJoinedGuild.gameObject.SetActive(false);
        _notJoinedGuild.gameObject.SetActive(true);
        _appointmentMasterButton.gameObject.SetActive(false);
        _dismissElderButton.gameObject.SetActive(false);
        _acceptButton.gameObject.SetActive(true);
        _denyButton.gameObject.SetActive(true);

        _playerNameText.text = _guildApplication.applicant.name;
        // The localized prefix is joined straight onto the id with no separator; a prefix "ID: "
        // and id 1234 give "ID: 1234".
        _playerIdText.text = string.Format("{0}{1}", APIGame.LOC_TEXT("GUILD_PROFILE_PLAYERID"), _guildApplication.applicant.id.ToString());
        UIUtils.SetSprite(_headImage, _guildApplication.applicant.face.resource.icon);
        UIUtils.SetSprite(_headFrame, _guildApplication.applicant.title.resource.icon);

        _levelText.text = _guildApplication.applicant.level.ToString();
        UIUtils.SetSprite(_flagImage, _guildApplication.applicant.country.icon);
    }

    /// <summary>
    /// Member mode: it shows guild name, badge and role and hides the application buttons. Promote
    /// and demote visibility and captions depend on the viewing player's role compared with the
    /// target's.
    /// </summary>
    private void InitByActorGuildRecord()
    {
        _haveJoinedGuild.gameObject.SetActive(true);
        _notJoinedGuild.gameObject.SetActive(false);
        _kickoutButton.gameObject.SetActive(false);
        _denyButton.gameObject.SetActive(false);
        _acceptButton.gameObject.SetActive(false);
        _playerNameText.text = _actorGuildRecord.member.actor.name;
        _playerIdText.text = string.Format("{0}{1}", APIGame.LOC_TEXT("GUILD_PROFILE_PLAYERID"), _actorGuildRecord.member.actor.id.ToString());

        UIUtils.SetSprite(_headImage, _actorGuildRecord.member.actor.face.resource.icon);
        UIUtils.SetSprite(_headFrame, _actorGuildRecord.member.actor.title.resource.icon);
        _levelText.text = _actorGuildRecord.member.actor.level.ToString();

        // The guild name and badge come from the current dashboard's guild, not from the record
        // passed in.
        _guildNameText.text = _guildViewModel.guildDashboard.actorGuild.guild.name;
        // The badge sprite is looked up in the guild icon table using the guild's preference
        // iconId.
        UIUtils.SetSprite(_guildBadge, DataHelper.GetGuildIcons()[_guildViewModel.guildDashboard.actorGuild.guild.preference.iconId].icon);
        _guildPositionText.text = _guildViewModel.GetMemberRoleName(_actorGuildRecord.member.roleId);
        // Fetches the local player's own record by GameData.actor.id; its roleId is compared with
        // the target's roleId in the four calls below.
        ActorGuildRecord self = _guildViewModel.GetMemberRecord(GameData.actor.id);
        _appointmentMasterButton.gameObject.SetActive(_guildViewModel.IsCanPromote(self.member.roleId, _actorGuildRecord.member.roleId));
        _dismissElderButton.gameObject.SetActive(_guildViewModel.IsCanDemote(self.member.roleId, _actorGuildRecord.member.roleId));
        // The button captions are localization keys chosen by the view model for this pair of
        // roles, so the same button can read differently for different targets.
        _appointmentMasterText.text = APIGame.LOC_TEXT(_guildViewModel.GetPromoteString(self.member.roleId, _actorGuildRecord.member.roleId));
        _dissmissElderText.text = APIGame.LOC_TEXT(_guildViewModel.GetDemoteString(self.member.roleId, _actorGuildRecord.member.roleId));
        UIUtils.SetSprite(_flagImage, _actorGuildRecord.member.actor.country.icon);
    }

    /// <summary>
    /// Fills all four slots from the member record before writing them into the rows.
    /// </summary>
    private void RefreshDataByActorGuildRecord()
    {
        values[0] = _actorGuildRecord.member.actor.mercenaryLevels.ToString();
        values[1] = _actorGuildRecord.weeklyDonation.ToString();
        values[2] = _actorGuildRecord.totalDonation.ToString();
        // A ladder score of exactly 0 is shown as "--"; any other score, such as 1520, is shown as
        // its ToString text.
        values[3] = _actorGuildRecord.member.actor.pvpLadderScores != 0d ? _actorGuildRecord.member.actor.pvpLadderScores.ToString() : "--";


        // Each row gets its localized label in text slot 0 and its value in text slot 1; both are
        // cast to Text to set the string.
        for (int i = 0; i < strs.Length; i++)
        {
            ((Text)(_properityGameobjecs[i].texts[0])).text = APIGame.LOC_TEXT(strs[i]);
            ((Text)(_properityGameobjecs[i].texts[1])).text = values[i];
        }
    }

    /// <summary>
    /// For an applicant, both donation slots are set to the literal "0". Hero levels and the ladder
    /// score follow the same rules as for members, including "--" for a zero score.
    /// </summary>
    private void RefreshDataByGuildApplication()
    {
        values[0] = _guildApplication.applicant.mercenaryLevels.ToString();
        values[1] = "0";
        values[2] = "0";
        values[3] = _guildApplication.applicant.pvpLadderScores != 0d ? _guildApplication.applicant.pvpLadderScores.ToString() : "--";

        for (int i = 0; i < strs.Length; i++)
        {
            ((Text)(_properityGameobjecs[i].texts[0])).text = APIGame.LOC_TEXT(strs[i]);
            ((Text)(_properityGameobjecs[i].texts[1])).text = values[i];
        }
    }

    /// <summary>
    /// Clones the hero template ten times under the strongest-hero layout and labels each clone
    /// with its index, 0 to 9. Each call adds ten new clones without removing earlier ones.
    /// </summary>
    private void RefreshStrongestHeroes()
    {
        GameObject tempObj = null;
        UIComponents tempUiComponets = null;
        for (int i = 0; i < 10; i++)
        {
            tempObj = Instantiate(_formationHeroItem, _strongestHeroLayout.transform);
            tempObj.SetActive(true);
            tempUiComponets = tempObj.GetComponent<UIComponents>();

            ((Text)(tempUiComponets.texts[0])).text = i.ToString();
        }
    }

    #region
    /// <summary>
    /// Handlers are assigned to onClick rather than added, so each button holds exactly one
    /// handler; RemoveListener clears the same five buttons.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_closeButton).onClick = Close;
        UIEventTrigger.Get(_appointmentMasterButton).onClick = PromoteMember;
        UIEventTrigger.Get(_dismissElderButton).onClick = DemoteMember;
        UIEventTrigger.Get(_acceptButton).onClick = AcceptApplication;
        UIEventTrigger.Get(_denyButton).onClick = DenyApplication;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_closeButton).onClick = null;
        UIEventTrigger.Get(_appointmentMasterButton).onClick = null;
        UIEventTrigger.Get(_dismissElderButton).onClick = null;
        UIEventTrigger.Get(_acceptButton).onClick = null;
        UIEventTrigger.Get(_denyButton).onClick = null;
    }
    #endregion


    /// <summary>
    /// The confirmation step is only for a target whose role level is 3; other levels are promoted
    /// at once. In both paths the callback closes this dialog before refreshing anything else.
    /// </summary>
    private void PromoteMember(GameObject obj)
    {
        Dictionary<int, GuildRole> roleDict = DataHelper.GetGuildRoles();
        // The dictionary indexer throws if the target's roleId has no entry in the role table.
        if (roleDict[_actorGuildRecord.member.roleId].level == 3)
        {
            // The prompt is built with the target's name as its argument; the two button captions
            // are localization keys.
            TipContent tempContent = TipContent.CreateTodoTip(APIGame.LOC_TEXT("GUILD_PROMOTE_MEMBER_MASTER", _actorGuildRecord.member.actor.name), APIGame.LOC_TEXT("BUTTON_011"), APIGame.LOC_TEXT("BUTTON_007"));
            SmallWindowView.Show(tempContent, delegate (AlertDialog type)
            {
                // Any result other than OK leaves the member unchanged and the dialog open.
                if (type == AlertDialog.OK)
                {
                    _guildViewModel.PromoteOfficer(_actorGuildRecord.actorId, delegate ()
                    {
                        Close(null);
                        // If the guild chest is the guild main view's current subview, it is
                        // refreshed directly; otherwise GUILD_MEMBER_CHANGE is broadcast.
                        if (APIGame.viewManager.GetView<GuildMainView>().CurrentView is GuildMainView.GuildChestView)
                        {
                            APIGame.viewManager.GetView<GuildMainView>().OnRefreshGuildChest();
                        }
                        else
                        {
                            APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_MEMBER_CHANGE, null);
                        }
                    });
                }
            });
        }
        else
        {
            _guildViewModel.PromoteOfficer(_actorGuildRecord.actorId, delegate ()
            {
                Close(null);
                if (APIGame.viewManager.GetView<GuildMainView>().CurrentView is GuildMainView.GuildChestView)
                {
                    APIGame.viewManager.GetView<GuildMainView>().OnRefreshGuildChest();
                }
                else
                {
                    APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_MEMBER_CHANGE, null);
                }
            });
        }
    }
    /// <summary>
    /// A target whose role level is 1 is expelled from the guild after confirmation instead of
    /// being demoted; any other level is demoted at once without a prompt.
    /// </summary>
    private void DemoteMember(GameObject obj)
    {
        Dictionary<int, GuildRole> roleDict = DataHelper.GetGuildRoles();
        // As in PromoteMember, the indexer throws if the target's roleId is missing from the role
        // table.
        if (roleDict[_actorGuildRecord.member.roleId].level == 1)
        {
            TipContent tempContent = TipContent.CreateTodoTip(APIGame.LOC_TEXT("GUILD_EXPEL_MEMBER", _actorGuildRecord.member.actor.name), APIGame.LOC_TEXT("BUTTON_011"), APIGame.LOC_TEXT("BUTTON_007"));
            SmallWindowView.Show(tempContent, delegate (AlertDialog type)
            {
                if (type == AlertDialog.OK)
                {
                    _guildViewModel.ExpelGuildMember(_actorGuildRecord.actorId, delegate ()
                    {
                        Close(null);
                        if (APIGame.viewManager.GetView<GuildMainView>().CurrentView is GuildMainView.GuildChestView)
                        {
                            APIGame.viewManager.GetView<GuildMainView>().OnRefreshGuildChest();
                        }
                        else
                        {
                            // Expelling sends GUILD_MEMBER_EXPEL before GUILD_MEMBER_CHANGE, while
                            // a plain demotion sends only the change event.
                            APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_MEMBER_EXPEL, null);
                            APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_MEMBER_CHANGE, null);
                        }
                    });
                }
            });
        }
        else
        {
            _guildViewModel.DemoteOfficer(_actorGuildRecord.actorId, delegate ()
            {
                Close(null);
                if (APIGame.viewManager.GetView<GuildMainView>().CurrentView is GuildMainView.GuildChestView)
                {
                    APIGame.viewManager.GetView<GuildMainView>().OnRefreshGuildChest();
                }
                else
                {
                    APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_MEMBER_CHANGE, null);
                }
            });
        }
    }
    /// <summary>
    /// Sends the applicant's id with true to accept; the dialog closes only when the view model
    /// invokes the callback.
    /// </summary>
    private void AcceptApplication(GameObject obj)
    {
        APIGame.viewModelManager.guildViewModel.ProcessGuildApplicaton(_guildApplication.applicant.id, true, delegate ()
        {
            this.Close(null);
        });
    }
    /// <summary>
    /// Same request as AcceptApplication but with false to deny; the dialog also closes only from
    /// the callback.
    /// </summary>
    private void DenyApplication(GameObject obj)
    {
        APIGame.viewModelManager.guildViewModel.ProcessGuildApplicaton(_guildApplication.applicant.id, false, delegate ()
        {
            this.Close(null);
        });
    }
}
