/*
 * Holds the actor's guild state in _guildDashboard and keeps it in step with the server.
 * SetDashboard is the full update path: it copies the guild onto GameData.actor, posts the
 * dashboard notices and the GUILD_DATA_CHANGED event, and then calls DispatchChange. Narrower
 * replies, such as role changes, application handling and donations, patch parts of the dashboard
 * in place and call only DispatchChange. Expedition data lives in
 * GameData.actorGuildExpeditionDashboard instead, so other code sees the same object. Server calls
 * that show HUDView remove it first in their reply handler, and a caller's callback runs only
 * after CheckResponse accepts the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 公会: the guild dashboard of the actor (members, donations, applications, chest) and the guild expedition
/// (boss season, tickets, rankings). The server calls of the guild live here: a form POST with its "cmd" (the
/// member name in lowerCamel), one field per argument, and the session's actorId and token, answered as Result&lt;T&gt;.
/// </summary>
public class GuildViewModel : ViewModel
{

    // 职位层级: 1 成员 … 会长为最高
    private const int ROLE_LEVEL_MEMBER = 1;

    // 史诗卡牌的稀有度 (每周限定时段内可请求)
    private const int EPIC_RARITY = 3;

    public readonly string GUILD_EXPEDITION_RANK_REFRESH = "GUILD_EXPEDITION_RANK_REFRESH";

    private ActorGuildDashboard _guildDashboard;
    /// <summary>
    /// Stays false until the first SetDashboard, so the first dashboard (the one set at login) is
    /// never treated as a change of guild.
    /// </summary>
    private bool _dashboardSet;
    /// <summary>
    /// Maps a timer name to the id returned by Utils.SetInterval, so each name has at most one
    /// running refresh timer.
    /// </summary>
    private readonly Dictionary<string, long> _expeditionTimers = new Dictionary<string, long>();

    /// <summary>
    /// Both chest lists are replaced, not cleared, by SetMemberGuildChests. A list fetched through
    /// the properties before a refresh keeps its old content.
    /// </summary>
    private List<ActorGuildChestVO> _activeMemberGuildChest = new List<ActorGuildChestVO>();
    private List<ActorGuildChestVO> _notActiveMemberGuildChest = new List<ActorGuildChestVO>();

    /// <summary>本次公会远征战斗的积分统计 (战报界面写入, 远征界面播放后清空)</summary>
    public GuildExpeditionCombatStatistic statistic;

    /// <summary>本次挑战的boss</summary>
    public GuildExpeditionBoss curChallengeBossDate { get; private set; }

    /// <summary>
    /// Backing delegates for the three events. Because add and remove are written out, the class
    /// invokes these fields directly and checks each one for null first.
    /// </summary>
    private Action _updateGuildChest;
    private Action _onGuildChestOpend;
    private Action _onMembershipChange;

    // 公会宝箱数据变化
    public event Action UpdateGuildChest
    {
        add { _updateGuildChest += value; }
        remove { _updateGuildChest -= value; }
    }

    // 公会宝箱已打开
    public event Action OnGuildChestOpend
    {
        add { _onGuildChestOpend += value; }
        remove { _onGuildChestOpend -= value; }
    }

    // 会员变化
    public event Action OnMembershipChange
    {
        add { _onMembershipChange += value; }
        remove { _onMembershipChange -= value; }
    }

    public ActorGuildDashboard guildDashboard
    {
        get { return _guildDashboard; }
    }

    public ActorGuildExpeditionDashboard actorGuildExpeditionDashboard
    {
        get { return GameData.actorGuildExpeditionDashboard; }
        set { GameData.actorGuildExpeditionDashboard = value; }
    }

    public List<ActorGuildChestVO> activeMemberGuildChest
    {
        get { return _activeMemberGuildChest; }
    }

    public List<ActorGuildChestVO> notActiveMemberGuildChest
    {
        get { return _notActiveMemberGuildChest; }
    }

    /// <summary>
    /// Only the membership notice is listened for. Its string matches GameEvent.MEMBERSHIP_CHANGED,
    /// which the models post.
    /// </summary>
    public override string[] InterestedNotifications()
    {
        return new string[]
        {
            "MEMBERSHIP_CHANGED"
        };
    }

    /// <summary>
    /// On a membership change, subscribers of OnMembershipChange run first, and then
    /// GUILD_MEMBERSHIP_CHANGE goes out through the event manager.
    /// </summary>
    public override void HandleNotification(Notice notice)
    {
        if (notice.Name == "MEMBERSHIP_CHANGED")
        {
            if (_onMembershipChange != null)
            {
                _onMembershipChange();
            }
            APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_MEMBERSHIP_CHANGE);
        }
    }

    #region 仪表盘

    /// <summary>
    /// 设置公会仪表盘 (登录时来自InitialBean, 之后来自服务器)
    /// </summary>
    public void SetDashboard(ActorGuildDashboard dashboard)
    {
        // The old id must be read before the field is replaced. After replacement GetGuildId reads
        // the new dashboard, and the comparison below would always see the same id.
        int oldGuildId = GetGuildId();
        _guildDashboard = dashboard;
        if (dashboard != null)
        {
            // A null dashboard leaves GameData.actor.guild as it was. A dashboard without a record
            // clears it.
            GameData.actor.guild = dashboard.record != null ? dashboard.record.guild : null;
        }
        // A change is counted only from the second call on. For example, leaving guild 12 turns
        // the id from 12 into 0, which counts as a change.
        bool guildChanged = _dashboardSet && oldGuildId != GetGuildId();
        _dashboardSet = true;

        // Both dashboard notices carry the same dashboard object as their body, and they are
        // posted before the SuperFunction event and DispatchChange.
        NotificationCenter.GetInstance().Notify(ActorGuildDashboard.MAIN_GUILD_DASHBOARD_CHANGED, dashboard);
        NotificationCenter.GetInstance().Notify(ActorGuildDashboard.GUILD_DASHBOARD_CHANGED, dashboard);
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "GUILD_DATA_CHANGED");
        if (guildChanged)
        {
            // 公会变了, 聊天订阅新的公会
            MessageSystem.Start();
        }
        DispatchChange();
    }

    /// <summary>
    /// 从服务器刷新公会仪表盘
    /// </summary>
    public void RefreshDashboard(Action callback)
    {
        // A background refresh: no HUD is shown, and false is passed to CheckResponse. On a failed
        // reply the callback is skipped.
        GameService.PostResult<ActorGuildDashboard>("guildDashboard", delegate(ServiceResponse response)
        {
            if (GameUtil.CheckResponse(response, false))
            {
                SetDashboard((response.message as Result<ActorGuildDashboard>).result);
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// 打开公会: 有公会进入公会主界面, 否则进入公会搜索界面. showView为false时只刷新数据.
    /// </summary>
    public void OpenGuild(bool showView)
    {
        // When showView is false, this fetches and stores the dashboard without showing the HUD or
        // any view, and passes false to CheckResponse.
        if (showView)
        {
            HUDView.Show();
        }
        GameService.PostResult<ActorGuildDashboard>("guildDashboard", delegate(ServiceResponse response)
        {
            if (showView)
            {
                HUDView.Remove();
            }
            if (!GameUtil.CheckResponse(response, showView))
            {
                return;
            }
            SetDashboard((response.message as Result<ActorGuildDashboard>).result);
            if (showView)
            {
                ShowGuildView();
            }
        });
    }

    // 有公会显示公会主界面, 否则显示搜索界面
    private void ShowGuildView()
    {
        // With a guild, the search module is hidden before the main module is shown. Without one,
        // only the search module is shown.
        if (IsHaveGuild())
        {
            APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildSearchModule_hide");
            APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildMainModule_show");
        }
        else
        {
            APIGame.moduleManager.DispaterEventToModule("GuildModule", "GuildSearchModule_show");
        }
    }

    public bool IsHaveGuild()
    {
        // Every link, from the dashboard through the record to the guild, must be present. A
        // missing one means no guild.
        return _guildDashboard != null && _guildDashboard.record != null && _guildDashboard.record.guild != null;
    }

    private int GetGuildId()
    {
        // Returns 0 when there is no guild, so callers compare ids against 0 as "none".
        return IsHaveGuild() ? _guildDashboard.record.guild.id : 0;
    }

    #endregion

    #region 搜索, 创建, 加入, 退出

    /// <summary>
    /// 创建公会
    /// </summary>
    public void CreateGuild(string name, int iconId, Action callback)
    {
        HUDView.Show();
        // On success the new dashboard goes through SetDashboard, then the caller's callback runs,
        // and then the guild view opens.
        GameService.PostResult<ActorGuildDashboard>("createGuild", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true))
            {
                SetDashboard((response.message as Result<ActorGuildDashboard>).result);
                if (callback != null)
                {
                    callback();
                }
                ShowGuildView();
            }
        }, "name", name, "iconId", iconId);
    }

    /// <summary>
    /// 申请加入公会: 公开的公会直接加入, 否则记为已申请
    /// </summary>
    public void ApplyGuild(int guildId, Action callback)
    {
        HUDView.Show();
        GameService.PostResult<ApplyGuildResult>("applyGuild", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response, true))
            {
                return;
            }
            // The reply may be null or may lack actorGuild. Either case is taken as a pending
            // application, not as a join.
            ApplyGuildResult result = (response.message as Result<ApplyGuildResult>).result;
            int oldGuildId = GetGuildId();
            if (_guildDashboard == null)
            {
                // A missing dashboard is created here so that the joined guild or the applied id
                // has somewhere to be stored.
                _guildDashboard = new ActorGuildDashboard();
            }
            if (result != null && result.actorGuild != null)
            {
                // 已加入
                _guildDashboard.actorGuild = result.actorGuild;
                if (result.guildRecord != null)
                {
                    // The record is replaced only when the server sends one. Otherwise the old
                    // record stays and goes through SetDashboard as it is.
                    _guildDashboard.record = result.guildRecord;
                }
                SetDashboard(_guildDashboard);
                if (oldGuildId != GetGuildId())
                {
                    // 公会变了, 聊天订阅新的公会
                    MessageSystem.Start();
                }
                ShowGuildView();
            }
            else
            {
                // The applied id is added only once, so repeated applications to guild 7 leave a
                // single 7 that IsRecruit can find.
                if (_guildDashboard.appliedGuildIds == null)
                {
                    _guildDashboard.appliedGuildIds = new List<int>();
                }
                if (!_guildDashboard.appliedGuildIds.Contains(guildId))
                {
                    _guildDashboard.appliedGuildIds.Add(guildId);
                }
                APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_SEARCH_APPLY_SUCESS);
            }
            // The callback runs after either outcome, joined or applied, but not when the reply
            // fails CheckResponse.
            if (callback != null)
            {
                callback();
            }
        }, "guildId", guildId);
    }

    /// <summary>
    /// 已经申请过该公会
    /// </summary>
    public bool IsRecruit(int guildId)
    {
        if (_guildDashboard == null)
        {
            return false;
        }
        // Local applications recorded by ApplyGuild are checked first, then the server's
        // appliedGuilds map, by key.
        if (_guildDashboard.appliedGuildIds != null && _guildDashboard.appliedGuildIds.Contains(guildId))
        {
            return true;
        }
        return _guildDashboard.guilds != null && _guildDashboard.guilds.appliedGuilds != null
            && _guildDashboard.guilds.appliedGuilds.ContainsKey(guildId);
    }

    /// <summary>
    /// 按公会ID搜索, 回调得到Guild (没有时为空列表)
    /// </summary>
    public void GuildSearchById(string guildId, Action<object> callback)
    {
        HUDView.Show();
        GameService.PostResult<Guild>("guildSearchById", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && callback != null)
            {
                Guild guild = (response.message as Result<Guild>).result;
                // The callback receives an object of two possible types: a Guild when one is
                // found, otherwise an empty List<Guild>. Callers must check which type they got.
                callback(guild != null ? (object)guild : new List<Guild>());
            }
        }, "guildId", guildId);
    }

    /// <summary>
    /// 按名称和搜索条件 (GuildSearchOptionVO的JSON) 搜索, 回调得到List&lt;Guild&gt;
    /// </summary>
    public void GuildSearchByName(string name, string option, Action<object> callback)
    {
        HUDView.Show();
        GameService.PostResult<GuildSearchResult>("guildSearchByName", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && callback != null)
            {
                GuildSearchResult result = (response.message as Result<GuildSearchResult>).result;
                // A null result or a null guild list both come back as an empty list, never as
                // null.
                callback(result != null && result.guilds != null ? result.guilds : new List<Guild>());
            }
        }, "name", name, "option", option);
    }

    /// <summary>
    /// 查看别的公会的成员, 回调得到List&lt;ActorGuildRecord&gt;
    /// </summary>
    public void GetGuildMembers(int guildId, Action<object> callback)
    {
        HUDView.Show();
        GameService.PostResult<List<ActorGuildRecord>>("getGuildMembers", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && callback != null)
            {
                List<ActorGuildRecord> members = (response.message as Result<List<ActorGuildRecord>>).result;
                // A null member list comes back as an empty list.
                callback(members ?? new List<ActorGuildRecord>());
            }
        }, "guildId", guildId);
    }

    /// <summary>
    /// 本公会的成员
    /// </summary>
    public List<ActorGuildRecord> GetGuildMembers()
    {
        // Builds a new list from the members map's values each call. Changing the list does not
        // change the dashboard.
        if (_guildDashboard == null || _guildDashboard.actorGuild == null || _guildDashboard.actorGuild.members == null)
        {
            return new List<ActorGuildRecord>();
        }
        return _guildDashboard.actorGuild.members.Values.ToList();
    }

    /// <summary>
    /// 退出公会
    /// </summary>
    public void LeaveGuild(Action callback)
    {
        HUDView.Show();
        // Leaving and disbanding share ClearGuild. Both bool replies are only checked, and their
        // values are not read.
        GameService.PostResult<bool>("leaveGuild", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true))
            {
                ClearGuild();
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// 解散公会 (只剩会长一人时)
    /// </summary>
    public void DisbandGuild(Action callback)
    {
        HUDView.Show();
        GameService.PostResult<bool>("disbandGuild", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true))
            {
                ClearGuild();
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    // 已不在公会中
    private void ClearGuild()
    {
        // Nothing is cleared without a dashboard, and SetDashboard is not called in that case.
        if (_guildDashboard == null)
        {
            return;
        }
        int oldGuildId = GetGuildId();
        // The guild and member parts of the record, the guild itself, the combat game and the
        // friendly battle data are dropped. The dashboard object itself is kept and passed through
        // SetDashboard again.
        if (_guildDashboard.record != null)
        {
            _guildDashboard.record.guild = null;
            _guildDashboard.record.member = null;
        }
        _guildDashboard.actorGuild = null;
        _guildDashboard.combatGame = null;
        _guildDashboard.friendlyBattleDashboard = null;
        SetDashboard(_guildDashboard);
        if (oldGuildId != GetGuildId())
        {
            // 公会变了, 聊天订阅新的公会
            MessageSystem.Start();
        }
    }

    /// <summary>
    /// 可选的公会地区 (合服时并入中国的地区不重复显示)
    /// </summary>
    public IEnumerable<Region> NoRepeatRegions()
    {
        // Only CN servers skip the countries listed in GameConstant.MERGED_TO_CN_COUNTRIES.
        bool isCNServer = GameData.initialBean != null && GameData.initialBean.IsCN();
        List<Region> regions = new List<Region>();
        foreach (Region region in DataHelper.GetRegions().Values)
        {
            if (isCNServer && GameConstant.MERGED_TO_CN_COUNTRIES.Contains(region.code))
            {
                continue;
            }
            // Regions are deduplicated by code and the first one seen is kept. The result is then
            // sorted by sn in ascending order.
            if (regions.FindIndex(r => r.code == region.code) < 0)
            {
                regions.Add(region);
            }
        }
        regions.Sort((a, b) => a.sn.CompareTo(b.sn));
        return regions;
    }

    /// <summary>
    /// 加入方式的文本 (0 公开, 1 需要申请, 2 不开放)
    /// </summary>
    public string GetApplicationType(int joinType)
    {
        // Builds a text key, not the text itself: joinType 1 gives
        // "GUILD_SETTING_APPLICATION_TYPE_1".
        return "GUILD_SETTING_APPLICATION_TYPE_" + joinType;
    }

    #endregion

    #region 成员与职位

    public ActorGuildRecord GetMemberRecord(long actorId)
    {
        // Returns null when there is no guild, no member map, or no record for this actor id.
        if (_guildDashboard == null || _guildDashboard.actorGuild == null || _guildDashboard.actorGuild.members == null)
        {
            return null;
        }
        ActorGuildRecord record;
        return _guildDashboard.actorGuild.members.TryGetValue(actorId, out record) ? record : null;
    }

    public ActorGuildRecord GetActorGuildRecord(long actorId)
    {
        return GetMemberRecord(actorId);
    }

    /// <summary>
    /// 成员 (或已离开的成员) 的名字
    /// </summary>
    public string GetNameByMemberId(long actorId)
    {
        // Current members are looked up first, then exMembers. An unknown id gives an empty
        // string.
        ActorGuildRecord record = GetMemberRecord(actorId);
        if (record != null && record.member != null && record.member.actor != null)
        {
            return record.member.actor.name;
        }
        ActorInfo exMember;
        if (_guildDashboard != null && _guildDashboard.actorGuild != null && _guildDashboard.actorGuild.exMembers != null
            && _guildDashboard.actorGuild.exMembers.TryGetValue(actorId, out exMember) && exMember != null)
        {
            return exMember.name;
        }
        return string.Empty;
    }

    /// <summary>
    /// Roles come from the config's guild roles by id. An unknown id gives null, and every
    /// permission check below then returns false.
    /// </summary>
    private GuildRole GetRole(int roleId)
    {
        GuildRole role;
        return DataHelper.GetGuildRoles().TryGetValue(roleId, out role) ? role : null;
    }

    private int GetRoleLevel(int roleId)
    {
        // An unknown role has level 0.
        GuildRole role = GetRole(roleId);
        return role != null ? role.level : 0;
    }

    public string GetMemberRoleName(int roleId)
    {
        GuildRole role = GetRole(roleId);
        return role != null ? role.name : string.Empty;
    }

    public bool IsCanAddMember(int roleId)
    {
        GuildRole role = GetRole(roleId);
        return role != null && role.addMember > 0;
    }

    public bool IsCanChangeGuildSettings(int roleId)
    {
        GuildRole role = GetRole(roleId);
        return role != null && role.changeGuildSettings > 0;
    }

    public bool IsCanGuildMail(int roleId)
    {
        GuildRole role = GetRole(roleId);
        return role != null && role.guildMail > 0;
    }

    public bool IsCanDismissGuild(int roleId)
    {
        GuildRole role = GetRole(roleId);
        return role != null && role.dismissGuild > 0;
    }

    /// <summary>
    /// 能否提升目标的职位: 自己的层级高于目标且达到目标职位的提升限制
    /// </summary>
    public bool IsCanPromote(int selfRoleId, int targetRoleId)
    {
        GuildRole self = GetRole(selfRoleId);
        GuildRole target = GetRole(targetRoleId);
        // Example: self at level 4 and target at level 2 with promoteLevelLimit 3 gives 4 > 2 and
        // 4 >= 3, so promotion is allowed. A limit of 0 blocks promotion entirely.
        return self != null && target != null && self.level > target.level
            && target.promoteLevelLimit > 0 && self.level >= target.promoteLevelLimit;
    }

    /// <summary>
    /// 能否降低目标的职位 (普通成员则是踢出)
    /// </summary>
    public bool IsCanDemote(int selfRoleId, int targetRoleId)
    {
        GuildRole self = GetRole(selfRoleId);
        GuildRole target = GetRole(targetRoleId);
        // Equal or higher targets can never be demoted or kicked, whatever the permissions.
        if (self == null || target == null || self.level <= target.level)
        {
            return false;
        }
        // For the lowest level, demoting means kicking, so the kickMember permission decides
        // instead of demoteLevelLimit.
        if (target.level == ROLE_LEVEL_MEMBER)
        {
            return self.kickMember > 0;
        }
        return target.demoteLevelLimit > 0 && self.level >= target.demoteLevelLimit;
    }

    /// <summary>
    /// 提升按钮的文本: 提升到自己的职位即转让会长
    /// </summary>
    public string GetPromoteString(int selfRoleId, int targetRoleId)
    {
        // Example: target level 3 and self level 4 gives 3 + 1 >= 4, so the master-transfer text
        // is used. Target level 1 and self level 4 gives the plain promote text. Unknown roles
        // count as level 0.
        return GetRoleLevel(targetRoleId) + 1 >= GetRoleLevel(selfRoleId) ? "GUILD_PROFILE_PROMOTE_MASTER" : "GUILD_PROFILE_PROMOTE";
    }

    /// <summary>
    /// 降低按钮的文本: 普通成员是踢出
    /// </summary>
    public string GetDemoteString(int selfRoleId, int targetRoleId)
    {
        return GetRoleLevel(targetRoleId) == ROLE_LEVEL_MEMBER ? "GUILD_PROFILE_KICK_OUT" : "GUILD_PROFILE_DEMOTE";
    }

    public void PromoteOfficer(long memberId, Action callback)
    {
        // Promote, demote and expel differ only in the command name. Each sends memberId and
        // expects the updated ActorGuild back.
        PostGuildChange("promoteOfficer", memberId, callback, EventNotifyType.GUILD_MEMBER_CHANGE);
    }

    public void DemoteOfficer(long memberId, Action callback)
    {
        PostGuildChange("demoteOfficer", memberId, callback, EventNotifyType.GUILD_MEMBER_CHANGE);
    }

    public void ExpelGuildMember(long memberId, Action callback)
    {
        PostGuildChange("expelGuildMember", memberId, callback, EventNotifyType.GUILD_MEMBER_CHANGE);
    }

    // 职位变动: 服务器返回变动后的公会
    private void PostGuildChange(string cmd, long memberId, Action callback, EventNotifyType changed)
    {
        HUDView.Show();
        GameService.PostResult<ActorGuild>(cmd, delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true))
            {
                // The returned guild replaces actorGuild through UpdateActorGuild before the
                // callback runs.
                UpdateActorGuild((response.message as Result<ActorGuild>).result);
                if (callback != null)
                {
                    callback();
                }
            }
        }, "memberId", memberId);
    }

    private void UpdateActorGuild(ActorGuild actorGuild)
    {
        // A null guild or a missing dashboard leaves everything unchanged, and no change is
        // dispatched.
        if (actorGuild == null || _guildDashboard == null)
        {
            return;
        }
        _guildDashboard.actorGuild = actorGuild;
        // The actor's own record is read from the new guild through the dashboard, and its member
        // (with its role) is copied into the record, so role checks that use record.member see the
        // change.
        ActorGuildRecord self = _guildDashboard.actorGuildRecord;
        if (self != null && _guildDashboard.record != null)
        {
            _guildDashboard.record.member = self.member;
        }
        DispatchChange();
    }

    public bool IsHaveApplication()
    {
        if (_guildDashboard == null || _guildDashboard.actorGuild == null || _guildDashboard.actorGuild.applications == null
            || _guildDashboard.actorGuild.applications.Count == 0)
        {
            return false;
        }
        // Pending applications count only when the actor's own role has the addMember permission.
        // Otherwise this is false even when the list is non-empty.
        ActorGuildRecord self = GetMemberRecord(GameData.actor.id);
        return self != null && self.member != null && IsCanAddMember(self.member.roleId);
    }

    /// <summary>
    /// 处理一个入会申请
    /// </summary>
    public void ProcessGuildApplicaton(long applicantId, bool accept, Action callback)
    {
        HUDView.Show();
        // The single and bulk commands return the updated guild and share OnApplicationsProcessed.
        GameService.PostResult<ActorGuild>("processGuildApplicaton", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true))
            {
                OnApplicationsProcessed((response.message as Result<ActorGuild>).result, accept);
                if (callback != null)
                {
                    callback();
                }
            }
        }, "applicantId", applicantId, "accept", accept);
    }

    /// <summary>
    /// 全部接受或全部拒绝
    /// </summary>
    public void ProcessApplications(bool accept, Action callback)
    {
        HUDView.Show();
        GameService.PostResult<ActorGuild>("processApplications", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true))
            {
                OnApplicationsProcessed((response.message as Result<ActorGuild>).result, accept);
                if (callback != null)
                {
                    callback();
                }
            }
        }, "accept", accept);
    }

    /// <summary>
    /// The application list event always goes out. An accept also sends the member-change and
    /// member-expel events.
    /// </summary>
    private void OnApplicationsProcessed(ActorGuild actorGuild, bool accept)
    {
        UpdateActorGuild(actorGuild);
        APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_APPLICATION_CHANGE);
        if (accept)
        {
            APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_MEMBER_CHANGE);
            APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_MEMBER_EXPEL);
        }
    }

    /// <summary>
    /// 公会邮件
    /// </summary>
    public void SendGuildMail(string title, string content, Action callback)
    {
        HUDView.Show();
        // Only the bool reply's check matters here. Its value is not read, and no local state
        // changes.
        GameService.PostResult<bool>("sendGuildMail", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && callback != null)
            {
                callback();
            }
        }, "title", title, "content", content);
    }

    /// <summary>
    /// 保存公会设置 (GuildPreference的JSON)
    /// </summary>
    public void SavePreference(string preference, Action callback)
    {
        HUDView.Show();
        GameService.PostResult<bool>("savePreference", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true) && callback != null)
            {
                callback();
            }
        }, "preference", preference);
    }

    #endregion

    #region 捐赠

    public ActorGuildDonationRequest GetDonationRequest(long actorId)
    {
        // Donation requests are keyed by the requesting actor's id. No guild or no map gives null.
        if (_guildDashboard == null || _guildDashboard.actorGuild == null || _guildDashboard.actorGuild.donationRequests == null)
        {
            return null;
        }
        ActorGuildDonationRequest request;
        return _guildDashboard.actorGuild.donationRequests.TryGetValue(actorId, out request) ? request : null;
    }

    /// <summary>
    /// 距离下次可以请求卡牌的毫秒数 (入会后也要等待一段时间)
    /// </summary>
    public long GetNextDonationRequestTime()
    {
        if (_guildDashboard == null || _guildDashboard.record == null)
        {
            return 0;
        }
        ActorGuildRecord record = _guildDashboard.record;
        // The later of the two times counts. Example: nextDonationRequestTime 5000 and
        // lastJoinTime 1000 plus a pending time of 3000 give 5000. At server time 4500 the result
        // is 500, and at any time past 5000 it is 0.
        long next = Math.Max(record.nextDonationRequestTime, record.lastJoinTime + ConfigValue.GetGuildFirstRequestPendding());
        return Math.Max(0L, next - TimeUtil.ServerMilliseconds);
    }

    public bool IsCanDonationRequest()
    {
        // Allowed only with a guild and once the wait above has reached 0.
        return IsHaveGuild() && GetNextDonationRequestTime() <= 0;
    }

    /// <summary>
    /// 自己正在请求卡牌
    /// </summary>
    public bool IsNowDonaionRequest()
    {
        ActorGuildDonationRequest request = GameData.actor != null ? GetDonationRequest(GameData.actor.id) : null;
        // A request whose received amount has reached the requested amount no longer counts as
        // active.
        return request != null && request.receivedAmount < request.requestAmount;
    }

    /// <summary>
    /// 史诗卡牌只在每周的时段内可以请求
    /// </summary>
    public bool IsCanRequestEpicCard()
    {
        if (_guildDashboard == null || _guildDashboard.actorGuild == null || _guildDashboard.actorGuild.weeklyDonationRequestTime == null)
        {
            return false;
        }
        RangeBean range = _guildDashboard.actorGuild.weeklyDonationRequestTime;
        long now = TimeUtil.ServerMilliseconds;
        // The window is half open: from range.min inclusive to range.max exclusive, in server
        // milliseconds.
        return range.min <= now && now < range.max;
    }

    public bool IsCanRequestByRarity(int rarity)
    {
        if (_guildDashboard == null || _guildDashboard.configs == null || !_guildDashboard.configs.ContainsKey(rarity))
        {
            return false;
        }
        // A rarity needs its own donation config. Rarities below EPIC_RARITY are then always
        // allowed, while 3 and above also need the weekly window.
        return rarity < EPIC_RARITY || IsCanRequestEpicCard();
    }

    /// <summary>
    /// 卡牌已满级 (没有升级需求)
    /// </summary>
    public bool IsCardMaxLevel(HeroCardVO card)
    {
        return card.upgradeRequired == null;
    }

    /// <summary>
    /// 已拥有的英雄卡牌
    /// </summary>
    public List<HeroCardVO> GetHeroCardList()
    {
        // Sorted with the actor's hero comparer. The list is built from fresh VOs on each call.
        List<HeroCardVO> list = GerHeroCardDic().Values.ToList();
        list.Sort(GameData.actor.SortHeroesData);
        return list;
    }

    public Dictionary<int, HeroCardVO> GerHeroCardDic()
    {
        Dictionary<int, HeroCardVO> cards = new Dictionary<int, HeroCardVO>();
        // Keys are mercenary ids. Each value is a new HeroCardVO made from the actor's mercenary.
        foreach (KeyValuePair<int, ActorMercenary> pair in GameData.actor.mercenaries)
        {
            cards[pair.Key] = HeroCardVO.TransformActorMercenary(pair.Value);
        }
        return cards;
    }

    /// <summary>
    /// 未拥有的英雄卡牌
    /// </summary>
    public Dictionary<int, HeroCardVO> GetUncollectedMercenaries()
    {
        Dictionary<int, HeroCardVO> cards = new Dictionary<int, HeroCardVO>();
        // Every configured mercenary the actor does not own becomes a card VO, keyed by the same
        // id.
        foreach (KeyValuePair<int, Mercenary> pair in DataHelper.GetMercenaries())
        {
            if (!GameData.actor.mercenaries.ContainsKey(pair.Key))
            {
                cards[pair.Key] = HeroCardVO.TransformMercenary(pair.Value);
            }
        }
        return cards;
    }

    /// <summary>
    /// 一个请求中每人可捐赠该稀有度卡牌的数量
    /// </summary>
    public int GetDonateLimit(int rarity)
    {
        GuildDonationConfig config;
        // A rarity without config gives 0.
        if (_guildDashboard == null || _guildDashboard.configs == null || !_guildDashboard.configs.TryGetValue(rarity, out config))
        {
            return 0;
        }
        return config.donationLimit;
    }

    /// <summary>
    /// 自己每日捐赠的上限 (天梯段位决定, 会员更高)
    /// </summary>
    public int GetDonationDailyLimit()
    {
        LadderGrade grade = null;
        LadderActivatedViewModel ladder = APIGame.viewModelManager.ladderActivatedViewModel;
        // The grade comes from the actor's current ladder data. Without it, the lowest-numbered
        // grade is used, and 0 is returned when no grades exist.
        if (ladder != null && ladder.GetLadderVo() != null)
        {
            grade = DataHelper.GetLadderGrade(ladder.GetLadderVo().grade);
        }
        if (grade == null)
        {
            grade = DataHelper.GetLadderGrades().Values.OrderBy(g => g.grade).FirstOrDefault();
        }
        return grade != null ? grade.donationDailyLimit : 0;
    }

    /// <summary>
    /// 公会可设定的每日捐赠上限的最大值
    /// </summary>
    public int GetDonationDailyCeiling()
    {
        int ceiling = 0;
        foreach (LadderGrade grade in DataHelper.GetLadderGrades().Values)
        {
            // The largest value over all grades of the normal and membership credit limits. With
            // no grades it stays 0.
            ceiling = Math.Max(ceiling, Math.Max(grade.donationCreditDailyLimit, grade.membershipDonationCreditDailyLimit));
        }
        return ceiling;
    }

    /// <summary>
    /// 公会设定的每日捐赠上限 (-1 为不限, 即最大值)
    /// </summary>
    public int GetGuildSettingDonationDailyLimit()
    {
        // A missing preference, or a donationCap of -1, both mean no guild cap, so the ceiling
        // from all grades is used.
        if (_guildDashboard == null || _guildDashboard.actorGuild == null || _guildDashboard.actorGuild.guild == null
            || _guildDashboard.actorGuild.guild.preference == null || _guildDashboard.actorGuild.guild.preference.donationCap == -1)
        {
            return GetDonationDailyCeiling();
        }
        return _guildDashboard.actorGuild.guild.preference.donationCap;
    }

    /// <summary>
    /// 今日的捐赠还在公会设定的上限之内
    /// </summary>
    public bool IsDonationFormGuildSettingCeiling()
    {
        // Strictly below the cap: with a cap of 100, a dailyDonation of 99 passes and 100 does
        // not.
        return _guildDashboard != null && _guildDashboard.record != null
            && _guildDashboard.record.dailyDonation < GetGuildSettingDonationDailyLimit();
    }

    /// <summary>
    /// 入会后的禁止捐赠时间已过
    /// </summary>
    public bool IsDonationPendding()
    {
        return GetForbidDonationCD() <= 0;
    }

    /// <summary>
    /// 入会后还要等待多少毫秒才能捐赠
    /// </summary>
    public long GetForbidDonationCD()
    {
        if (_guildDashboard == null || _guildDashboard.record == null)
        {
            return 0;
        }
        // Example: lastJoinTime 1000 and a pending time of 3000 end at 4000. At server time 2500
        // the result is 1500, and from 4000 on it is 0.
        long end = _guildDashboard.record.lastJoinTime + ConfigValue.GetGuildFirstDonationPendding();
        return Math.Max(0L, end - TimeUtil.ServerMilliseconds);
    }

    /// <summary>
    /// 请求卡牌
    /// </summary>
    public void RequestDonation(int mercenaryId)
    {
        HUDView.Show();
        // Asking for cards and donating both return an ActorGuildDonationResult that
        // UpdateDonation writes back. Only the request shows the HUD.
        GameService.PostResult<ActorGuildDonationResult>("requestDonation", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true))
            {
                UpdateDonation((response.message as Result<ActorGuildDonationResult>).result);
                APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_REQUEST_CARD_SUCESS);
            }
        }, "mercenaryId", mercenaryId);
    }

    /// <summary>
    /// 向成员的请求捐赠卡牌
    /// </summary>
    public void DonateMercenary(string requesterId, int mercenaryId, int amount, Action callback)
    {
        GameService.PostResult<ActorGuildDonationResult>("donateMercenary", delegate(ServiceResponse response)
        {
            if (GameUtil.CheckResponse(response, true))
            {
                UpdateDonation((response.message as Result<ActorGuildDonationResult>).result);
                APIGame.eventManager.Dispatcher(EventNotifyType.GUILD_REQUEST_CARD_SUCESS);
                if (callback != null)
                {
                    callback();
                }
            }
        }, "requesterId", requesterId, "mercenaryId", mercenaryId, "amount", amount);
    }

    // 请求写回公会 (已有的请求就地更新, 界面持有的对象随之变化), 自己的记录换新
    private void UpdateDonation(ActorGuildDonationResult result)
    {
        if (result == null || _guildDashboard == null)
        {
            return;
        }
        if (result.record != null)
        {
            // The server's record replaces the actor's own record, which holds the daily donation
            // count and request times.
            _guildDashboard.record = result.record;
        }
        if (result.request != null && _guildDashboard.actorGuild != null)
        {
            if (_guildDashboard.actorGuild.donationRequests == null)
            {
                _guildDashboard.actorGuild.donationRequests = new Int64JsonMap<ActorGuildDonationRequest>();
            }
            // An existing request is updated field by field, so views holding that object see the
            // new amounts. A request for a new actor id is added to the map.
            ActorGuildDonationRequest request = GetDonationRequest(result.request.actorId);
            if (request == null)
            {
                _guildDashboard.actorGuild.donationRequests[result.request.actorId] = result.request;
            }
            else
            {
                request.mercenaryId = result.request.mercenaryId;
                request.requestAmount = result.request.requestAmount;
                request.receivedAmount = result.request.receivedAmount;
                request.requestTime = result.request.requestTime;
                request.myDonationAmount = result.request.myDonationAmount;
            }
        }
        DispatchChange();
    }

    #endregion

    #region 公会宝箱

    public GuildChestRecordVO CurrentStartChest()
    {
        // Chest records are read from the guild object. No guild gives null for all three.
        Guild guild = GetGuild();
        return guild != null ? guild.CurrentStartChest() : null;
    }

    public GuildChestRecordVO WeekChestRecordVo()
    {
        Guild guild = GetGuild();
        return guild != null ? guild.WeekChestRecordVo() : null;
    }

    public GuildChestRecordVO LastChestRecordVo()
    {
        Guild guild = GetGuild();
        return guild != null ? guild.LastChestRecordVo() : null;
    }

    private Guild GetGuild()
    {
        return _guildDashboard != null && _guildDashboard.actorGuild != null ? _guildDashboard.actorGuild.guild : null;
    }

    /// <summary>
    /// 该等级的公会宝箱 (超过最高等级时为最高等级)
    /// </summary>
    public GuildChest GuildChestByLevel(int level)
    {
        // A level above the highest configured one uses the highest chest: with levels up to 10,
        // level 12 gives level 10. Missing lower levels still return null.
        GuildChest chest = DataHelper.GuildChest(level);
        if (chest == null && DataHelper.GuildChests().Count > 0)
        {
            int maxLevel = DataHelper.GuildChests().Keys.Max();
            if (level > maxLevel)
            {
                chest = DataHelper.GuildChest(maxLevel);
            }
        }
        return chest;
    }

    /// <summary>
    /// 自己的公会宝箱 (status 1 且有宝箱时可以打开)
    /// </summary>
    public ActorGuildChestVO GetActorGuildChestVo()
    {
        // Returns the actor's own chest, which SetMemberGuildChests and OpenGuildChest replace.
        return _guildDashboard != null && _guildDashboard.actorGuild != null ? _guildDashboard.actorGuild.guildChest : null;
    }

    /// <summary>
    /// 公会宝箱详情: 各期宝箱的进度和成员的贡献
    /// </summary>
    public void GetGuildChestDetail(Action callback)
    {
        GameService.PostResult<GuildChestDetailVO>("getGuildChestDetail", delegate(ServiceResponse response)
        {
            if (!GameUtil.CheckResponse(response, false))
            {
                return;
            }
            GuildChestDetailVO detail = (response.message as Result<GuildChestDetailVO>).result;
            if (detail != null)
            {
                Guild guild = GetGuild();
                if (guild != null && detail.guildChests != null)
                {
                    // Guild chest records are replaced only when both the guild and the reply's
                    // list exist.
                    guild.guildChests = detail.guildChests;
                }
                SetMemberGuildChests(detail.actorGuildChests);
            }
            // UpdateGuildChest fires on every accepted reply, even when the detail is null and
            // nothing changed.
            if (_updateGuildChest != null)
            {
                _updateGuildChest();
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    // 参与 (有贡献, 贡献从高到低) 与未参与的成员
    private void SetMemberGuildChests(Int64JsonMap<ActorGuildChestVO> chests)
    {
        _activeMemberGuildChest = new List<ActorGuildChestVO>();
        _notActiveMemberGuildChest = new List<ActorGuildChestVO>();
        if (chests == null)
        {
            return;
        }
        foreach (ActorGuildChestVO chest in chests.Values)
        {
            // Chests without member data are filled from the guild's member records. Chests with
            // no matching member are left out of both lists.
            if (chest.member == null)
            {
                ActorGuildRecord record = GetMemberRecord(chest.actorId);
                chest.member = record != null ? record.member : null;
            }
            if (chest.member == null)
            {
                continue;
            }
            // A chest with points above 0 counts as taking part. A chest at 0 or below is listed
            // as not taking part.
            if (chest.points > 0)
            {
                _activeMemberGuildChest.Add(chest);
            }
            else
            {
                _notActiveMemberGuildChest.Add(chest);
            }
            // The actor's own chest from the detail also replaces actorGuild.guildChest.
            if (chest.actorId == GameData.actor.id && _guildDashboard.actorGuild != null)
            {
                _guildDashboard.actorGuild.guildChest = chest;
            }
        }
        // Sorted by points in descending order: 30, 10 and 20 come out as 30, 20, 10.
        _activeMemberGuildChest.Sort((a, b) => -a.points.CompareTo(b.points));
    }

    /// <summary>
    /// 打开自己的公会宝箱
    /// </summary>
    public void OpenGuildChest(int guildId, long startTime, Action callback)
    {
        HUDView.Show();
        GameService.PostResult<ActorGuildChestVO>("openGuildChest", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response, true))
            {
                return;
            }
            // The opened chest replaces the stored one. UpdateGuildChest then fires, then
            // OnGuildChestOpend, then the caller's callback.
            ActorGuildChestVO chest = (response.message as Result<ActorGuildChestVO>).result;
            if (chest != null && _guildDashboard != null && _guildDashboard.actorGuild != null)
            {
                _guildDashboard.actorGuild.guildChest = chest;
            }
            if (_updateGuildChest != null)
            {
                _updateGuildChest();
            }
            if (_onGuildChestOpend != null)
            {
                _onGuildChestOpend();
            }
            if (callback != null)
            {
                callback();
            }
        }, "guildId", guildId, "startTime", startTime);
    }

    /// <summary>
    /// 公会宝箱说明: 各等级的宝箱和规则
    /// </summary>
    public void ShowGuildChest()
    {
        // Chest configs are sorted by chestLevel and shown with the rules text and a fixed text
        // key. The last tuple value is 0.
        List<RankingAwardVO> awards = DataHelper.GuildChests().Values.OrderBy(c => c.chestLevel).Select(c => RankingAwardVO.Initialize(c)).ToList();
        APIGame.viewManager.ShowView<GuildChestRuleView>(new Tuple<List<RankingAwardVO>, string, string, string, int>(awards,
            APIGame.LOC_TEXT_N("RULES_GUILD_CHEST"), string.Empty, APIGame.LOC_TEXT("LADDER_TEXT_15"), 0));
    }

    #endregion

    #region 公会远征

    private GuildExpeditionSeasonRecord ActorSeasonRecord()
    {
        // The season record is reached through the shared expedition dashboard. Any missing link
        // gives null.
        ActorGuildExpeditionDashboard dashboard = actorGuildExpeditionDashboard;
        return dashboard != null && dashboard.actorSeason != null ? dashboard.actorSeason.season : null;
    }

    private GuildExpeditionSeason ActorSeason()
    {
        GuildExpeditionSeasonRecord record = ActorSeasonRecord();
        return record != null ? record.season : null;
    }

    /// <summary>
    /// 公会远征仪表盘
    /// </summary>
    public void GetGuildExpeditionDashboard(Action callback)
    {
        // A background refresh with no HUD. The reply replaces the shared expedition dashboard,
        // even when its result is null.
        GameService.PostResult<ActorGuildExpeditionDashboard>("getGuildExpeditionDashboard", delegate(ServiceResponse response)
        {
            if (GameUtil.CheckResponse(response, false))
            {
                actorGuildExpeditionDashboard = (response.message as Result<ActorGuildExpeditionDashboard>).result;
                DispatchChange();
                if (callback != null)
                {
                    callback();
                }
            }
        });
    }

    /// <summary>
    /// 进入公会远征界面
    /// </summary>
    public void OpenGuildExpedition(Action callback)
    {
        HUDView.Show();
        GameService.PostResult<ActorGuildExpeditionDashboard>("getGuildExpeditionDashboard", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response, true))
            {
                return;
            }
            // The view opens only after the dashboard is stored and the change has been
            // dispatched.
            actorGuildExpeditionDashboard = (response.message as Result<ActorGuildExpeditionDashboard>).result;
            DispatchChange();
            APIGame.viewManager.ShowView<GuildExpeditionView>();
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 自己在本公会的赛季中 (有远征记录)
    /// </summary>
    public bool IsExpeditionStatus()
    {
        return ActorSeason() != null;
    }

    /// <summary>
    /// 公会主界面显示远征 (赛季未开始, 进行中, 或有奖励可领)
    /// </summary>
    public bool IsShowExpeditionUI()
    {
        GuildExpeditionSeasonRecord record = ActorSeasonRecord();
        if (record == null || record.season == null)
        {
            return false;
        }
        // Shown while the season record's status is 0 or ACTIVE, or while actorSeason's own status
        // is 2.
        return record.status == 0 || record.status == (int)SeasonStatus.ACTIVE || actorGuildExpeditionDashboard.actorSeason.status == 2;
    }

    /// <summary>
    /// 赛季开始之后才加入公会的人不能参加本赛季
    /// </summary>
    public bool IsOpenExpeditionFromHalfwayJoin()
    {
        ActorGuildExpeditionDashboard dashboard = actorGuildExpeditionDashboard;
        // True only when the season's guildId equals the current guild id. Without a guild the id
        // is 0.
        return dashboard != null && dashboard.actorSeason != null && dashboard.actorSeason.guildId == GetGuildId();
    }

    public bool IsExpeditionEnd()
    {
        GuildExpeditionSeasonRecord record = ActorSeasonRecord();
        if (record == null || record.season == null)
        {
            return true;
        }
        // Over when there is no season, when its status is not ACTIVE, or once server time reaches
        // endTime.
        return record.status != (int)SeasonStatus.ACTIVE || TimeUtil.ServerMilliseconds >= record.season.endTime;
    }

    /// <summary>
    /// 当前的boss (开始时间已到的最后一个)
    /// </summary>
    public GuildExpeditionBoss GetCurBossData()
    {
        GuildExpeditionSeason season = ActorSeason();
        if (season == null || season.bosses == null)
        {
            return null;
        }
        long now = TimeUtil.ServerMilliseconds;
        GuildExpeditionBoss current = null;
        // Picks the boss with the latest begin time that has already started. Example: bosses
        // begin at 100, 200 and 300, and at time 250 the boss beginning at 200 is chosen.
        foreach (GuildExpeditionBoss boss in season.bosses.Values)
        {
            if (boss.beginTime <= now && (current == null || boss.beginTime > current.beginTime))
            {
                current = boss;
            }
        }
        if (current == null)
        {
            // 赛季尚未开始: 第一个boss
            current = season.bosses.Values.OrderBy(b => b.beginTime).FirstOrDefault();
        }
        return current;
    }

    public GuildExpeditionBoss GetBossData()
    {
        return GetCurBossData();
    }

    public GuildExpeditionBoss GetBossData(int seasonId, int sn)
    {
        GuildExpeditionSeason season = ActorSeason();
        // A different season, or an sn that is not found, falls back to the current boss.
        if (season == null || season.id != seasonId || season.bosses == null)
        {
            return GetCurBossData();
        }
        return season.bosses.Values.FirstOrDefault(b => b.sn == sn) ?? GetCurBossData();
    }

    public string GetCurBossResCode()
    {
        GuildExpeditionBoss boss = GetCurBossData();
        return boss != null ? boss.resourceCode : null;
    }

    /// <summary>
    /// 当前boss的结束时间: 下一个boss的开始时间, 最后一个boss为赛季结束时间
    /// </summary>
    public long GetBossOverTime()
    {
        GuildExpeditionSeason season = ActorSeason();
        GuildExpeditionBoss current = GetCurBossData();
        if (season == null || current == null)
        {
            return 0;
        }
        // Starts from the season end and takes the earliest begin time after the current boss.
        // With bosses at 100, 200 and 300, a season end of 400, and current boss 200, the result
        // is 300. The last boss ends at 400.
        long overTime = season.endTime;
        foreach (GuildExpeditionBoss boss in season.bosses.Values)
        {
            if (boss.beginTime > current.beginTime && boss.beginTime < overTime)
            {
                overTime = boss.beginTime;
            }
        }
        return overTime;
    }

    /// <summary>
    /// boss的技能
    /// </summary>
    public List<Skill> GetBossSkills(int index)
    {
        GuildExpeditionBoss boss = GetCurBossData();
        if (boss == null || boss.bossId == null || boss.bossId.Count == 0)
        {
            return null;
        }
        int bossId;
        // bossId is keyed by the index as a string. A missing index uses the map's first value.
        // Unknown skills are dropped from the list.
        if (!boss.bossId.TryGetValue(index.ToString(), out bossId))
        {
            bossId = boss.bossId.Values.First();
        }
        return DataHelper.GetBossSkills(bossId).Select(id => DataHelper.GetSkill(id)).Where(s => s != null).ToList();
    }

    private int GetPassedDifficulty()
    {
        ActorGuildExpeditionDashboard dashboard = actorGuildExpeditionDashboard;
        return dashboard != null && dashboard.actorSeason != null ? dashboard.actorSeason.passedDifficulty : 0;
    }

    private int GetMaxDifficulty()
    {
        List<BossDifficulty> difficulties = DataHelper.GetBossDifficultys();
        // With no difficulties configured, the maximum is 0.
        return difficulties == null || difficulties.Count == 0 ? 0 : difficulties.Max(d => d.difficulty);
    }

    // 下一次挑战的难度
    private int GetChallengeDifficulty()
    {
        // One above the highest passed difficulty, capped at the maximum and never below 1. With
        // passed 3 and max 5 the result is 4. With passed 5 it stays 5. With no configs it is 1.
        return Math.Min(GetPassedDifficulty() + 1, Math.Max(GetMaxDifficulty(), 1));
    }

    /// <summary>
    /// 将要挑战的难度
    /// </summary>
    public BossDifficulty GetBossDifficulty()
    {
        return DataHelper.GetBossDifficulty(GetChallengeDifficulty());
    }

    /// <summary>
    /// 已通过的最高难度
    /// </summary>
    public BossDifficulty GetCurPassedDiffculty()
    {
        return DataHelper.GetBossDifficulty(GetPassedDifficulty());
    }

    public bool IsMaxDifficulty()
    {
        // Also true when no difficulties are configured, since the maximum is then 0.
        return GetPassedDifficulty() >= GetMaxDifficulty();
    }

    /// <summary>
    /// 挑战当前难度的布阵
    /// </summary>
    public FormationVO GetFormationVo()
    {
        GuildExpeditionBoss boss = GetCurBossData();
        if (boss == null || boss.sites == null || boss.sites.Count == 0)
        {
            return null;
        }
        int siteId;
        // Sites are keyed by difficulty as a string. A difficulty without a site uses the map's
        // last value.
        if (!boss.sites.TryGetValue(GetChallengeDifficulty().ToString(), out siteId))
        {
            siteId = boss.sites.Values.Last();
        }
        Site site = DataHelper.GetSite(siteId);
        return FormationVO.InitializeDefenseFormation(siteId, site.GetDefenseTeamMembers());
    }

    /// <summary>
    /// 布阵结束, 挑战boss
    /// </summary>
    public void StartCombat(FormationVO formation)
    {
        if (formation == null)
        {
            return;
        }
        // The boss is captured at the start of the combat, so a boss change during the fight does
        // not alter curChallengeBossDate.
        curChallengeBossDate = GetCurBossData();
        CombatForm combatForm = CombatForm.TransformFromFormationVO(formation.attackForm);
        GameUtil.StartCombat(formation.siteId, combatForm, null, false);
    }

    /// <summary>
    /// 剩余挑战次数
    /// </summary>
    public int GetPlayerExpeditionTickets()
    {
        ActorGuildExpeditionDashboard dashboard = actorGuildExpeditionDashboard;
        if (dashboard == null || dashboard.actorSeason == null)
        {
            return 0;
        }
        // Bought or bonus chances minus combats fought, never below 0: 3 chances and 5 combats
        // give 0.
        return Math.Max(0, dashboard.actorSeason.bonusChance - dashboard.actorSeason.combatCount);
    }

    /// <summary>
    /// 购买一次挑战的钻石价格
    /// </summary>
    public int GetTicketPrice()
    {
        // The config value is converted to int. A missing or non-numeric value makes Convert
        // throw.
        return Convert.ToInt32(DataHelper.GetConfigValue("GUILD_EXPEDITION_TICKET_PRICE"));
    }

    /// <summary>
    /// 购买挑战次数
    /// </summary>
    public void PurchaseGuildExpeditionTicket(bool useCrystal, Action callback)
    {
        HUDView.Show();
        GameService.PostResult<ActorGuildExpeditionDashboard>("purchaseGuildExpeditionTicket", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response, true))
            {
                return;
            }
            ActorGuildExpeditionDashboard dashboard = (response.message as Result<ActorGuildExpeditionDashboard>).result;
            // A null reply keeps the old dashboard. An open expedition view gets its ticket count
            // refreshed either way.
            if (dashboard != null)
            {
                actorGuildExpeditionDashboard = dashboard;
            }
            GuildExpeditionView view = APIGame.viewManager.GetView<GuildExpeditionView>();
            if (view != null)
            {
                view.UpdateTickets();
            }
            DispatchChange();
            if (callback != null)
            {
                callback();
            }
        }, "useCrystal", useCrystal);
    }

    /// <summary>
    /// 领取赛季奖励
    /// </summary>
    public void ReceiveGuildExpeditionAward(Action callback)
    {
        HUDView.Show();
        GameService.PostResult<ActorGuildExpeditionDashboard>("receiveGuildExpeditionAward", delegate(ServiceResponse response)
        {
            HUDView.Remove();
            if (!GameUtil.CheckResponse(response, true))
            {
                return;
            }
            Result<ActorGuildExpeditionDashboard> result = response.message as Result<ActorGuildExpeditionDashboard>;
            // 奖励宝箱按领取时的积分显示
            if (result.changes != null && result.changes.acquisitions != null && result.changes.acquisitions.Count > 0)
            {
                APIGame.viewManager.ShowView<GuildExpeditionRewardView>(result.changes);
            }
            if (result.result != null)
            {
                actorGuildExpeditionDashboard = result.result;
            }
            if (callback != null)
            {
                callback();
            }
        });
    }

    public BossReward GetCurBossReward()
    {
        GuildExpeditionSeasonRecord record = ActorSeasonRecord();
        // With no season record, rewards are looked up for 0 points.
        return DataHelper.GetBossReward(record != null ? record.points : 0);
    }

    public int GetNextBossRewardNeedPoint()
    {
        GuildExpeditionSeasonRecord record = ActorSeasonRecord();
        return DataHelper.GetNextBossRewardNeedPoint(record != null ? record.points : 0);
    }

    public List<BossRewardMatrix> GetBossRewardMatrixsOnLevel()
    {
        GuildExpeditionSeason season = ActorSeason();
        BossReward reward = GetCurBossReward();
        if (season == null || reward == null)
        {
            return null;
        }
        // Reward matrices depend on both the season id and the reward level for the actor's
        // points. Either one missing gives null.
        return DataHelper.GetBossRewardMatrixsOnLevel(season.id, reward.guildBossRewardLevel);
    }

    /// <summary>
    /// 奖励宝箱已有奖励
    /// </summary>
    public bool CheckoutHaveReward()
    {
        BossReward reward = GetCurBossReward();
        // Level 0 means no reward has been reached yet.
        return reward != null && reward.guildBossRewardLevel != 0 && GetBossRewardMatrixsOnLevel() != null;
    }

    public RandomCardAward GetRandomCardAwardOnCode(string code)
    {
        return DataHelper.GetRandomCardAwardOnCode(code);
    }

    /// <summary>
    /// 成员排名 (按名次)
    /// </summary>
    public List<GuildExpeditionActorRanking> GetRankList()
    {
        GuildExpeditionSeasonRecord record = ActorSeasonRecord();
        if (record == null || record.rankings == null)
        {
            return new List<GuildExpeditionActorRanking>();
        }
        List<GuildExpeditionActorRanking> list = record.rankings.Values.ToList();
        // Sorted by ranking in ascending order, so place 1 comes first.
        list.Sort((a, b) => a.ranking.CompareTo(b.ranking));
        return list;
    }

    public int GetSelfRank()
    {
        // An actor who is not ranked gets 0.
        GuildExpeditionActorRanking self = GetRankList().Find(r => r.actor != null && r.actor.id == GameData.actorId);
        return self != null ? self.ranking : 0;
    }

    public int GetSelfScore()
    {
        ActorGuildExpeditionDashboard dashboard = actorGuildExpeditionDashboard;
        // The score comes from actorSeason.credit, not from the season record's points.
        return dashboard != null && dashboard.actorSeason != null ? dashboard.actorSeason.credit : 0;
    }

    /// <summary>
    /// 定时刷新远征数据后回调 (同名的定时器只有一个)
    /// </summary>
    public void AddGuildExpeditionTimer(string name, int seconds, Action callback)
    {
        // Any timer already running under this name is cleared first, so a name never has two
        // timers. Each tick refreshes the dashboard, and the callback runs only after a successful
        // refresh.
        RemoveGuildExpeditionTimer(name);
        _expeditionTimers[name] = Utils.SetInterval(delegate()
        {
            GetGuildExpeditionDashboard(callback);
        }, seconds);
    }

    public void RemoveGuildExpeditionTimer(string name)
    {
        long timerId;
        // Unknown names are ignored.
        if (_expeditionTimers.TryGetValue(name, out timerId))
        {
            Utils.ClearInterval(timerId);
            _expeditionTimers.Remove(name);
        }
    }

    #endregion

}
