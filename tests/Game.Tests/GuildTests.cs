using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 16-19: the guild, its chat, the guild expedition and the friendly battle. The seeded player is a member of the
// guild "Dragons" (501) with Ally (its leader, asking for cards of Borin, 103) and Bob (asking for Ignis, 105, which the
// player lacks); "Knights of Dawn" (502) takes members by application.
[Collection("game")]
public class GuildTests
{
    private readonly BootedGame _game;

    // Each test starts in the main city, also after one that failed half-way.
    public GuildTests(BootedGame game)
    {
        _game = game;
        if (!GameSession.Shown<MainCityView>() || !GameSession.Shown<HeaderView>())
        {
            BackToMainCity();
        }
    }

    private static void Click(Component button)
    {
        UIEventTrigger.Get(button.gameObject).onClick(button.gameObject);
    }

    // The main city's guild button: the dashboard is asked for and the guild's main screen opens.
    private static GuildMainView OpenGuild()
    {
        Assert.True(GameSession.RunUntilMainCity());
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_guildButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildMainView>()));
        return APIGame.viewManager.GetView<GuildMainView>();
    }

    // The guild's expedition, from its button on the guild's screen.
    private static GuildExpeditionView OpenGuildExpedition()
    {
        GuildMainView main = OpenGuild();
        Assert.True(Host.RunUntil(() => APIGame.viewModelManager.guildViewModel.IsShowExpeditionUI()));
        main.RefreshData(null);
        Click(GameSession.Field<Button>(main, "_endBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildExpeditionView>()));
        return APIGame.viewManager.GetView<GuildExpeditionView>();
    }

    private static T Cell<T>(TableView table, System.Func<T, bool> match) where T : TableViewCell
    {
        T found = null;
        Host.RunUntil(() => (found = table.GetComponentsInChildren<T>().FirstOrDefault(match)) != null, 300);
        return found;
    }

    // Closing the expedition brings the guild's main screen back: pop until the main city stays on top.
    private static void BackToMainCity()
    {
        for (int i = 0; i < 5 && (i == 0 || !GameSession.Shown<MainCityView>() || !GameSession.Shown<HeaderView>() || GameSession.Shown<GuildMainView>()); i++)
        {
            APIGame.viewManager.PopViewUntil<MainCityView>();
            Host.RunUntil(() => false, 10);
        }
        Assert.True(GameSession.RunUntilMainCity());
    }

    // The to-do window's OK button.
    private static void Confirm()
    {
        Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
    }

    // The formation screen: a hero is placed if none is and the team is handed over with the start button.
    private static void StartWithTeam()
    {
        Assert.True(Host.RunUntil(() => GameSession.Shown<FormationView>()));
        FormationView formation = APIGame.viewManager.GetView<FormationView>();
        if (GameSession.Field<System.Collections.IDictionary>(formation, "_placed").Count == 0)
        {
            FormationHeroItem hero = null;
            Assert.True(Host.RunUntil(() => (hero = formation.GetComponentsInChildren<FormationHeroItem>().FirstOrDefault(h => h.heroCardVo != null)) != null, 600));
            UIEventTriggerInScrollRect.Get(hero.gameObject).onClick(hero.gameObject);
        }
        Click(GameSession.Field<UIButton>(formation, "_startButton"));
    }

    [Fact]
    public void TheGuildShowsItsMembersTakesADonationAndACardRequestAndFindsOtherGuilds()
    {
        GuildViewModel guild = APIGame.viewModelManager.guildViewModel;
        GuildMainView view = OpenGuild();
        Assert.Equal("Dragons", GameSession.Field<UIText>(view, "_guildNameText").text);
        Assert.Equal("3/50", GameSession.Field<UIText>(view, "_memberIdNum").text);

        // Ally asks for Borin (103): the player has 3 cards of it and donates one.
        object donations = GameSession.Field<object>(view, "_guildDonationView");
        GuildMainView.GuildDonationView.GuildDonationCell cell = Cell<GuildMainView.GuildDonationView.GuildDonationCell>(
            GameSession.Field<TableView>(donations, "_tableView"), c => GameSession.Field<UIText>(c, "_playerWantText").text == "Ally");
        Assert.NotNull(cell);
        Assert.Equal("2/5", GameSession.Field<UIText>(cell, "_progressNumTex").text);
        long gold = GameData.actor.GetMoney(91).amount;
        int cards = GameData.actor.mercenaries[103].amount;
        Click(GameSession.Field<UIButton>(cell, "_donateButton"));
        Assert.True(Host.RunUntil(() => GameData.actor.mercenaries[103].amount == cards - 1));
        Assert.Equal(3, guild.GetDonationRequest(20002).receivedAmount);
        Assert.Equal(1, guild.guildDashboard.record.dailyDonation);
        Assert.Equal(gold + 50, GameData.actor.GetMoney(91).amount);

        // The player asks for cards: the request screen lists his heroes, the first is picked and asked for.
        Assert.True(guild.IsCanDonationRequest());
        Click(GameSession.Field<UIButton>(donations, "_requestButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildRequestHeroView>()));
        GuildRequestHeroView request = APIGame.viewManager.GetView<GuildRequestHeroView>();
        UIEventTriggerInScrollRect[] heroes = GameSession.Field<GameObject>(request, "_requestHeroCardCell").GetComponentsInChildren<UIEventTriggerInScrollRect>();
        Assert.NotEmpty(heroes);
        heroes[0].onClick(heroes[0].gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildRequestHeroInfoView>()));
        GuildRequestHeroInfoView info = APIGame.viewManager.GetView<GuildRequestHeroInfoView>();
        int asked = GameSession.Field<HeroCardVO>(info, "_vo").id;
        Click(GameSession.Field<UIButton>(info, "_okButton"));
        Assert.True(Host.RunUntil(() => guild.GetDonationRequest(GameData.actor.id) != null));
        Assert.Equal(asked, guild.GetDonationRequest(GameData.actor.id).mercenaryId);
        Assert.False(guild.IsCanDonationRequest());
        Assert.True(Host.RunUntil(() => !GameSession.Shown<GuildRequestHeroView>()));

        // The info tab's search finds the other guild by name; an application is sent to it.
        APIGame.moduleManager.DispaterEventToModule("GuildModule", ModuleConstants.GuildSearchModule_show, null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildSearchView>()));
        GuildSearchView search = APIGame.viewManager.GetView<GuildSearchView>();
        search.OnSearchGuild("knights");
        GuildInfoItem found = Cell<GuildInfoItem>(GameSession.Field<TableView>(search, "_tableView"), c => c.gameObject.activeInHierarchy);
        Assert.NotNull(found);
        Assert.Single(GameSession.Field<System.Collections.Generic.List<Guild>>(search, "_allGuilds"));
        Assert.Equal(502, GameSession.Field<System.Collections.Generic.List<Guild>>(search, "_allGuilds")[0].id);

        BackToMainCity();
    }

    [Fact]
    public void AGuildWithAnEmptyNameIsNotCreated()
    {
        Assert.True(GameSession.RunUntilMainCity());
        APIGame.moduleManager.DispaterEventToModule("GuildModule", ModuleConstants.GuildCreateModule_show, null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildCreateView>()));
        GuildCreateView create = APIGame.viewManager.GetView<GuildCreateView>();
        int guildId = GameData.actor.guild.id;
        long gold = GameData.actor.GetMoney(91).amount;

        GameSession.Field<InputField>(create, "_inputField").text = string.Empty;
        Click(GameSession.Field<UIButton>(create, "_confirmButton"));
        Host.RunUntil(() => false, 30);

        Assert.True(GameSession.Shown<GuildCreateView>());
        Assert.Equal(guildId, GameData.actor.guild.id);
        Assert.Equal(gold, GameData.actor.GetMoney(91).amount);
        BackToMainCity();
    }

    [Fact]
    public void DonatingACardThePlayerLacksIsRefused()
    {
        GuildViewModel guild = APIGame.viewModelManager.guildViewModel;
        GuildMainView view = OpenGuild();
        object donations = GameSession.Field<object>(view, "_guildDonationView");
        GuildMainView.GuildDonationView.GuildDonationCell cell = Cell<GuildMainView.GuildDonationView.GuildDonationCell>(
            GameSession.Field<TableView>(donations, "_tableView"), c => GameSession.Field<UIText>(c, "_playerWantText").text == "Bob");
        Assert.NotNull(cell);
        UIButton donate = GameSession.Field<UIButton>(cell, "_donateButton");
        Assert.False(donate.interactable);

        long gold = GameData.actor.GetMoney(91).amount;
        int dailyDonation = guild.guildDashboard.record.dailyDonation;
        Click(donate);
        Host.RunUntil(() => false, 60);

        Assert.Equal(0, guild.GetDonationRequest(20003).receivedAmount);
        Assert.Equal(dailyDonation, guild.guildDashboard.record.dailyDonation);
        Assert.Equal(gold, GameData.actor.GetMoney(91).amount);
        Assert.False(GameData.actor.mercenaries.ContainsKey(105));
        BackToMainCity();
    }

    [Fact]
    public void TheGuildChatShowsPolledMessagesAndSendsOne()
    {
        OpenGuild();
        BackToMainCity();
        APIGame.viewManager.ShowView<ChatView>();
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChatView>()));
        ChatViewModel chat = APIGame.viewModelManager.chatViewModel;
        Assert.True(Host.RunUntil(() => chat.messages.Any(m => m.messageChat != null && m.messageChat.data == "Welcome to the Dragons!")));
        ChatViewModel.MessageDetail welcome = chat.messages.First(m => m.messageChat.data == "Welcome to the Dragons!");
        Assert.Equal(ChatViewModel.MessageType.OTHER_CHAT, welcome.messageType);
        Assert.Equal("Ally", welcome.senderData.name);

        ChatView view = APIGame.viewManager.GetView<ChatView>();
        GameSession.Field<InputField>(view, "inputField").text = "Hello, Dragons";
        Click(GameSession.Field<Button>(view, "sendBt"));
        Assert.True(Host.RunUntil(() => chat.messages.Any(m => m.messageChat != null && m.messageChat.data == "Hello, Dragons"), 1200));
        ChatViewModel.MessageDetail mine = chat.messages.First(m => m.messageChat.data == "Hello, Dragons");
        Assert.Equal(ChatViewModel.MessageType.MY_CHAT, mine.messageType);
        Assert.Equal(string.Empty, GameSession.Field<InputField>(view, "inputField").text);
        TableView table = GameSession.Field<TableView>(view, "tableView");
        Assert.True(Host.RunUntil(() => table.GetCellAtRow(0) is ChatCell, 600));
        Assert.Equal(chat.messages.Count, table.dataSource.GetNumberOfRowsForTableView(table));

        view.Close();
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void TheGuildExpeditionShowsTheBossTicketsAndRankingAndAChallengeOpensTheTeam()
    {
        GuildViewModel guild = APIGame.viewModelManager.guildViewModel;
        GuildExpeditionView view = OpenGuildExpedition();

        Assert.Equal("Goblin King", GameSession.Field<UIText>(view, "_bossNameText").text);
        Assert.Equal("Normal", GameSession.Field<UIText>(view, "_descText").text);
        // The tickets, points and credits are read from the dashboard: a boss battle of another test may have spent some.
        Assert.Equal(guild.GetPlayerExpeditionTickets().ToString(), GameSession.Field<UIText>(view, "_ticketsCountText").text);
        Assert.StartsWith(guild.actorGuildExpeditionDashboard.currentSeason.points + "/", GameSession.Field<UIText>(view, "_progressNumText").text);
        System.Collections.Generic.List<GuildExpeditionActorRanking> ranks = guild.GetRankList();
        Assert.Equal(new[] { "Ally", "Bob", GameData.actor.name }.OrderBy(n => n), ranks.Select(r => r.actor.name).OrderBy(n => n));
        Assert.Equal(ranks.Select(r => r.credit).OrderByDescending(c => c).ToArray(), ranks.Select(r => r.credit).ToArray());
        TableView ranking = GameSession.Field<TableView>(view, "_tableView");
        Assert.Equal(3, ranking.dataSource.GetNumberOfRowsForTableView(ranking));

        // A challenge opens the team for the boss's first site; the battle itself starts from there.
        Click(GameSession.Field<UIButton>(view, "_challengeBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<FormationView>()));
        Assert.Equal(1101, GameSession.Field<FormationVO>(APIGame.viewManager.GetView<FormationView>(), "_formationVO").siteId);
        BackToMainCity();
    }

    [Fact]
    public void AGuildBattleIsFoughtAgainstTheBossAndItsCreditCounts()
    {
        GuildViewModel guild = APIGame.viewModelManager.guildViewModel;
        OpenGuildExpedition();
        ActorGuildExpeditionRecord before = guild.actorGuildExpeditionDashboard.actorSeason;
        int tickets = guild.GetPlayerExpeditionTickets();
        int credit = before.credit;
        int points = guild.actorGuildExpeditionDashboard.currentSeason.points;
        Assert.True(tickets > 0);
        // The team is remembered per chapter type: the one set here is forgotten at the end, as other tests expect none.
        string[] keys = { "PREFS_KEY_FORMATION_" + GameData.actorId + "_1_0", "PREFS_KEY_FORMATION_" + GameData.actorId + "_11_0" };
        string[] saved = keys.Select(k => PlayerPrefs.HasKey(k) ? PlayerPrefs.GetString(k) : null).ToArray();

        // The board of the scene (HexMap lays its cells in "FightMap", which the boot scene lacks).
        GameObject container = GameObject.Find("FightContainer");
        if (container.transform.Find("FightMap") == null)
        {
            new GameObject("FightMap").transform.SetParent(container.transform, false);
        }
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<GuildExpeditionView>(), "_challengeBtn"));
        StartWithTeam();
        CombatProcess process = null;
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && (process = BattleProcess()) != null, 600));
        process.SetAutoCombat(true);

        // Fought to its end: the report goes to finishGuildExpeditionCombat, whose credit the report screen shows.
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildExpeditionReportView>(), 20000));
        GuildExpeditionReportView report = APIGame.viewManager.GetView<GuildExpeditionReportView>();
        CombatResult result = GameSession.Field<CombatResult>(report, "_combatResult");
        Assert.NotNull(result.serverResult);
        GuildExpeditionCombatStatistic statistic = result.serverResult.statistic;
        Assert.Equal(statistic.difficultyCredit + statistic.damageCredit + statistic.roundCredit + statistic.survivalCredit, statistic.totalCredit);
        Assert.True(statistic.damageCredit > 0 || result.combatReport.combatStatus.status != CombatConstant.COMBAT_OVER_ATTACKER_WIN);
        Assert.Equal(APIGame.LOC_TEXT("MINE_ARENA_017", statistic.totalCredit), GameSession.Field<UIText>(report, "_sumNumText").text);
        ActorGuildExpeditionRecord after = guild.actorGuildExpeditionDashboard.actorSeason;
        Assert.Equal(credit + statistic.totalCredit, after.credit);
        Assert.Equal(points + statistic.totalCredit, guild.actorGuildExpeditionDashboard.currentSeason.points);
        Assert.Equal(tickets - 1, guild.GetPlayerExpeditionTickets());

        // The end button leaves the battle for the expedition, which shows the ticket spent.
        Click(GameSession.Field<UIButton>(report, "_overBtn"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<CombatView>() && !GameSession.Shown<GuildExpeditionReportView>(), 1200));
        Assert.Equal((tickets - 1).ToString(), GameSession.Field<UIText>(APIGame.viewManager.GetView<GuildExpeditionView>(), "_ticketsCountText").text);
        for (int i = 0; i < keys.Length; i++)
        {
            if (saved[i] == null)
            {
                PlayerPrefs.DeleteKey(keys[i]);
            }
            else
            {
                PlayerPrefs.SetString(keys[i], saved[i]);
            }
        }
        BackToMainCity();
    }

    private static CombatProcess BattleProcess()
    {
        CombatManager manager = GameSession.Field<CombatManager>(SingletonBase<CombatLogic>.GetInstance(), "_combatManager");
        return manager == null ? null : GameSession.Field<CombatProcess>(manager, "_combatProcess");
    }

    [Fact]
    public void AFriendlyBattleIsStartedAndCancelledAndAMembersMatchIsAcceptedFoughtAndFinished()
    {
        OpenGuild();
        BackToMainCity();
        FriendlyBattleViewModel friendly = APIGame.viewModelManager.friendlyBattleViewModel;
        APIGame.viewManager.ShowView<ChatView>();
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChatView>()));
        ChatView chat = APIGame.viewManager.GetView<ChatView>();
        Click(GameSession.Field<Button>(chat, "_friendlyBattleButton"));
        Assert.True(Host.RunUntil(() => friendly.dashboard != null && friendly.haveJoinableMatch));
        FriendlyBattleContainer container = chat.friendlyBattleContainer;
        Assert.Equal("Ally", friendly.dashboard.matches.Single().actor.name);

        // The battle button lists the modes; the first is chosen, a team set, and the match is opened on the server.
        Click(GameSession.Field<Button>(container, "_battleButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<FriendlyBattleModeView>()));
        TableViewCell mode = null;
        Assert.True(Host.RunUntil(() => (mode = APIGame.viewManager.GetView<FriendlyBattleModeView>().GetComponentsInChildren<TableViewCell>().FirstOrDefault(c => c.GetType().Name == "FriendlyBattleModeCell")) != null));
        Assert.Equal(2, GameSession.Field<System.Collections.IList>(APIGame.viewManager.GetView<FriendlyBattleModeView>(), "_battleModes").Count);
        UIEventTriggerInScrollRect.Get(mode.gameObject).onClick(mode.gameObject);
        StartWithTeam();
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChatView>() && !GameSession.Shown<FormationView>()));
        friendly.RefreshFriendlyBattleDashboard();
        Assert.True(Host.RunUntil(() => friendly.isMatching));

        // Cancelled: the match is gone when the tab is shown again.
        Click(GameSession.Field<Button>(container, "_cancelButton"));
        Click(GameSession.Field<Button>(chat, "_guildButton"));
        Click(GameSession.Field<Button>(chat, "_friendlyBattleButton"));
        Assert.True(Host.RunUntil(() => !friendly.isMatching && friendly.haveJoinableMatch));

        // Ally's match is joined: the server pairs the teams and the battle's loading starts.
        TableViewCell waiting = null;
        Assert.True(Host.RunUntil(() => (waiting = container.GetComponentsInChildren<TableViewCell>().FirstOrDefault(c => c.GetType().Name == "FriendlyBattleWaitingCell")) != null));
        Click((Button)waiting.GetType().GetProperty("joinButton").GetValue(waiting));
        Confirm();
        GameObject fightContainer = GameObject.Find("FightContainer");
        if (fightContainer.transform.Find("FightMap") == null)
        {
            new GameObject("FightMap").transform.SetParent(fightContainer.transform, false);
        }
        StartWithTeam();
        Assert.True(Host.RunUntil(() => GameSession.Shown<LoadingView>(), 600));
        Assert.Equal("Ally", LadderUtils.defender.name);
        Assert.Equal(GameData.actor.id.ToString(), LadderUtils.attacker.id);

        // Fought over the real-time channel (the player on auto, Ally's turns from the server) to its end: the server's
        // result is shown, and its settlement finishes the game (finishGuildFriendlyCombat), which the guild's list keeps.
        CombatProcess process = null;
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && (process = BattleProcess()) != null, 600));
        process.SetAutoCombat(true);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaReportView>(), 20000));
        GuildFriendlyCombatFinishResult result = APIGame.viewManager.GetView<ArenaReportView>()._guildFriendlyCombatFinishResult;
        Assert.Equal("Ally", result.rivaler.name);
        Assert.True(Host.RunUntil(() => friendly.dashboard.finishedCombats.Any(c => c.gameId == result.game.id && c.winnerId == result.winnerId), 600));
        Assert.Empty(friendly.dashboard.matches);

        // The report's end button leaves the battle; the finished game's result view opens from the guild's list.
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ArenaReportView>(), "_endButton"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<CombatView>(), 600));
        BackToMainCity();
        APIGame.viewManager.ShowView<ChatView>();
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ChatView>(), "_friendlyBattleButton"));
        Button detail = null;
        Assert.True(Host.RunUntil(() => (detail = APIGame.viewManager.GetView<ChatView>().friendlyBattleContainer.GetComponentsInChildren<TableViewCell>()
            .Where(c => c.GetType().Name == "FriendlyBattleHistoryCell").Select(c => (Button)c.GetType().GetProperty("detailButton").GetValue(c)).FirstOrDefault(b => b != null && UIEventTrigger.Get(b.gameObject).onClick != null)) != null));
        Click(detail);
        Assert.True(Host.RunUntil(() => GameSession.Shown<FriendlyBattleResultView>()));
        BackToMainCity();
    }
}
