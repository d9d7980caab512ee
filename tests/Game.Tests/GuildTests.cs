using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 16-19: the guild, its chat, the guild expedition and the friendly battle. The seeded player is a member of the
// guild "Dragons" (501) with Ally (its leader, asking for cards of Borin, 103) and Bob (asking for Ignis, 105, which the
// player lacks); Dana asks to join; "Knights of Dawn" (502) takes members by application.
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

    // The server stand-in's guild state (its dashboard "guild"). A test changes it only where no path of the player's
    // can: a rank only another member gives, a season's end by the server's clock; and puts it back.
    private JObject ServerGuildState()
    {
        object state = GameSession.ServerState(_game);
        return (JObject)GameSession.Field<JObject>(state, "Dashboards")["guild"];
    }

    // The player made the Dragons' leader, Ally a co-leader (a rank only another member gives: the test's own edit of
    // the stand-in). Answers the guild as it was, which PutBackTheDragons restores.
    private JToken LeadTheDragons()
    {
        JObject dragons = (JObject)ServerGuildState()["guilds"]["501"];
        JToken saved = dragons.DeepClone();
        dragons["members"][GameData.actor.id.ToString()]["roleId"] = 4;
        dragons["members"]["20002"]["roleId"] = 3;
        return saved;
    }

    private void PutBackTheDragons(JToken saved)
    {
        ServerGuildState()["guilds"]["501"] = saved;
        object state = GameSession.ServerState(_game);
        GameSession.Field<JObject>(state, "Actor")["guild"]["name"] = saved["guild"]["name"];
    }

    // The game entered again from its loading, as a player who comes back, until the main city is open and until holds.
    private static void InAgain(System.Func<bool> until)
    {
        Assert.True(GameSession.RunLogin(() => GameUtil.BackToMainLoading(true), until));
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Host.RunUntil(() => false, 5);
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

    // The chat's friendly battle tab, from the main city (the guild's dashboard asked for first).
    private static ChatView OpenFriendlyBattles()
    {
        OpenGuild();
        BackToMainCity();
        APIGame.viewManager.ShowView<ChatView>();
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChatView>()));
        ChatView chat = APIGame.viewManager.GetView<ChatView>();
        Click(GameSession.Field<Button>(chat, "_friendlyBattleButton"));
        return chat;
    }

    // The battle button lists the modes; the first is chosen, a team set, and the match is opened on the server.
    private static void StartAFriendlyMatch(ChatView chat)
    {
        Click(GameSession.Field<Button>(chat.friendlyBattleContainer, "_battleButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<FriendlyBattleModeView>()));
        TableViewCell mode = null;
        Assert.True(Host.RunUntil(() => (mode = APIGame.viewManager.GetView<FriendlyBattleModeView>().GetComponentsInChildren<TableViewCell>().FirstOrDefault(c => c.GetType().Name == "FriendlyBattleModeCell")) != null));
        Assert.Equal(2, GameSession.Field<System.Collections.IList>(APIGame.viewManager.GetView<FriendlyBattleModeView>(), "_battleModes").Count);
        UIEventTriggerInScrollRect.Get(mode.gameObject).onClick(mode.gameObject);
        StartWithTeam();
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChatView>() && !GameSession.Shown<FormationView>()));
    }

    // The board of the scene (HexMap lays its cells in "FightMap", which the boot scene lacks).
    private static void PlaceTheBoard()
    {
        GameObject container = GameObject.Find("FightContainer");
        if (container.transform.Find("FightMap") == null)
        {
            new GameObject("FightMap").transform.SetParent(container.transform, false);
        }
    }

    // A friendly game between the two sides loads and is fought over the real-time channel (the player on auto, the
    // member's turns from the server) to its end: the server's result is shown, and its settlement finishes the game
    // (finishGuildFriendlyCombat), which the guild's list keeps.
    private static GuildFriendlyCombatFinishResult FightTheFriendlyGame(FriendlyBattleViewModel friendly, string attackerId, string defenderId)
    {
        PlaceTheBoard();
        Assert.True(Host.RunUntil(() => GameSession.Shown<LoadingView>(), 900));
        Assert.Equal(attackerId, LadderUtils.attacker.id);
        Assert.Equal(defenderId, LadderUtils.defender.id);
        CombatProcess process = null;
        Assert.True(Host.RunUntil(() => GameSession.Shown<CombatView>() && (process = BattleProcess()) != null, 600));
        process.SetAutoCombat(true);
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaReportView>(), 20000));
        GuildFriendlyCombatFinishResult result = APIGame.viewManager.GetView<ArenaReportView>()._guildFriendlyCombatFinishResult;
        Assert.True(Host.RunUntil(() => friendly.dashboard.finishedCombats.Any(c => c.gameId == result.game.id && c.winnerId == result.winnerId), 600));
        return result;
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
        // The list shows the new count at once, without the tab shown again.
        Assert.NotNull(Cell<GuildMainView.GuildDonationView.GuildDonationCell>(GameSession.Field<TableView>(donations, "_tableView"),
            c => GameSession.Field<UIText>(c, "_playerWantText").text == "Ally" && GameSession.Field<UIText>(c, "_progressNumTex").text == "3/5"));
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
        Assert.True(Host.RunUntil(() => GameSession.Field<System.Collections.Generic.List<Guild>>(search, "_allGuilds").Count == 1));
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

    // The player leaves the Dragons for the Knights, whose chat has no message yet. Coming back, the chat's
    // subscription is answered within the 10 s it waits, so no network error is shown before its poll begins.
    [Fact]
    public void AGuildWhoseChatIsEmptyIsSubscribedToWithoutANetworkError()
    {
        object state = GameSession.ServerState(_game);
        JToken savedGuilds = ServerGuildState().DeepClone();
        JToken savedInfo = GameSession.Field<JObject>(state, "Actor")["guild"].DeepClone();
        try
        {
            GuildMainView view = OpenGuild();
            Click(GameSession.Field<UIButton>(view, "_infoButton"));
            Click(GameSession.Field<UIButton>(GameSession.Field<object>(view, "_guildInfoView"), "_quitButton"));
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildSearchView>()));
            GuildInfoItem knights = Cell<GuildInfoItem>(GameSession.Field<TableView>(APIGame.viewManager.GetView<GuildSearchView>(), "_tableView"),
                c => c.guildName.text == "Knights of Dawn");
            UIEventTriggerInScrollRect.Get(knights.applyButton.gameObject).onClick(knights.applyButton.gameObject);
            Assert.True(Host.RunUntil(() => !knights.applyButton.interactable));

            // The Knights' leader takes the player in (another player's act: the stand-in's own step of it).
            object commands = GameSession.Field<object>(_game.Server, "_commands");
            commands.GetType().GetMethod("JoinGuild", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(commands, new object[] { ServerGuildState()["guilds"]["502"], 1 });
            InAgain(() => GameData.actor.guild != null && GameData.actor.guild.id == 502);
            System.Reflection.FieldInfo request = typeof(MessageSystem).GetField("wwwRequest", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            Assert.True(Host.RunUntil(() => request.GetValue(null) is UnityEngine.Networking.UnityWebRequest poll && poll.timeout == 90, 60000));
            Assert.False(GameSession.Shown<Toast>() && GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text == APIGame.LOC_TEXT("RETRY_NETWORK_ERROR"));
        }
        finally
        {
            GameSession.Field<JObject>(state, "Dashboards")["guild"] = savedGuilds;
            GameSession.Field<JObject>(state, "Actor")["guild"] = savedInfo;
            InAgain(() => GameData.actor.guild != null && GameData.actor.guild.id == 501);
        }
    }

    // The player leaves the Dragons and joins them again from the search (an open guild takes him at once). The
    // search, opened again from the info tab, still lists the guilds once it takes clicks.
    [Fact]
    public void TheGuildSearchOpenedAgainAfterJoiningFromItStillListsTheGuilds()
    {
        object state = GameSession.ServerState(_game);
        JToken savedGuilds = ServerGuildState().DeepClone();
        JToken savedInfo = GameSession.Field<JObject>(state, "Actor")["guild"].DeepClone();
        try
        {
            GuildMainView view = OpenGuild();
            object info = GameSession.Field<object>(view, "_guildInfoView");
            Click(GameSession.Field<UIButton>(view, "_infoButton"));
            Click(GameSession.Field<UIButton>(info, "_quitButton"));
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildSearchView>()));
            GuildSearchView search = APIGame.viewManager.GetView<GuildSearchView>();
            TableView guilds = GameSession.Field<TableView>(search, "_tableView");
            GuildInfoItem dragons = Cell<GuildInfoItem>(guilds, c => c.guildName.text == "Dragons");
            UIEventTriggerInScrollRect.Get(dragons.applyButton.gameObject).onClick(dragons.applyButton.gameObject);
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildMainView>() && !GameSession.Shown<GuildSearchView>()));

            Click(GameSession.Field<UIButton>(view, "_infoButton"));
            Click(GameSession.Field<UIButton>(info, "_searchButton"));
            GameObject recommend = GameSession.Field<UIButton>(search, "_recommendButton").gameObject;
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildSearchView>() && UIEventTrigger.Get(recommend).onClick != null));
            Assert.Equal(2, guilds.dataSource.GetNumberOfRowsForTableView(guilds));
        }
        finally
        {
            GameSession.Field<JObject>(state, "Dashboards")["guild"] = savedGuilds;
            GameSession.Field<JObject>(state, "Actor")["guild"] = savedInfo;
            InAgain(() => GameData.actor.guild != null && GameData.actor.guild.id == 501);
        }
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

        PlaceTheBoard();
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
        FriendlyBattleViewModel friendly = APIGame.viewModelManager.friendlyBattleViewModel;
        ChatView chat = OpenFriendlyBattles();
        Assert.True(Host.RunUntil(() => friendly.dashboard != null && friendly.haveJoinableMatch));
        FriendlyBattleContainer container = chat.friendlyBattleContainer;
        Assert.Equal("Ally", friendly.dashboard.matches.Single().actor.name);

        // The player's match waits at once (the server pushes it over the message channel); cancelled, it is gone.
        StartAFriendlyMatch(chat);
        Assert.True(Host.RunUntil(() => friendly.isMatching));
        Click(GameSession.Field<Button>(container, "_cancelButton"));
        Assert.True(Host.RunUntil(() => !friendly.isMatching && friendly.haveJoinableMatch));

        // Ally's match is joined: the server pairs the teams and the battle's loading starts.
        TableViewCell waiting = null;
        Assert.True(Host.RunUntil(() => (waiting = container.GetComponentsInChildren<TableViewCell>().FirstOrDefault(c => c.GetType().Name == "FriendlyBattleWaitingCell")) != null));
        Click((Button)waiting.GetType().GetProperty("joinButton").GetValue(waiting));
        Confirm();
        PlaceTheBoard();
        StartWithTeam();
        GuildFriendlyCombatFinishResult result = FightTheFriendlyGame(friendly, GameData.actor.id.ToString(), "20002");
        Assert.Equal("Ally", result.rivaler.name);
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

        // Its watch button replays the game; the replay's share button leaves the report for the result view.
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<FriendlyBattleResultView>(), "_watchButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ArenaReportView>(), 20000));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ArenaReportView>(), "_shareButton"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<CombatView>() && GameSession.Shown<FriendlyBattleResultView>(), 600));
        BackToMainCity();
    }

    [Fact]
    public void AMemberHasNoOfficersButtonsAndTheLeaderSavesTheSettingsAndRenamesTheGuild()
    {
        GuildViewModel guild = APIGame.viewModelManager.guildViewModel;
        GuildMainView view = OpenGuild();
        Click(GameSession.Field<UIButton>(view, "_infoButton"));
        object info = GameSession.Field<object>(view, "_guildInfoView");
        foreach (string button in new[] { "_settingButton", "_recruitButton", "_mailButton" })
        {
            Assert.False(GameSession.Field<UIButton>(info, button).gameObject.activeSelf);
        }
        BackToMainCity();

        JToken saved = LeadTheDragons();
        try
        {
            // The leader's settings: the join type turned to "by application" and a new description, saved.
            view = OpenGuild();
            Click(GameSession.Field<UIButton>(view, "_infoButton"));
            UIButton setting = GameSession.Field<UIButton>(info, "_settingButton");
            Assert.True(setting.gameObject.activeSelf);
            Click(setting);
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildSettingView>()));
            GuildSettingView settings = APIGame.viewManager.GetView<GuildSettingView>();
            Click(GameSession.Field<UIButton>(settings, "_leftArrowImage"));
            GameSession.Field<InputField>(settings, "_introductionInputField").text = "We fly at dawn.";
            Click(GameSession.Field<Button>(settings, "_saveButton"));
            Assert.True(Host.RunUntil(() => !GameSession.Shown<GuildSettingView>()));
            Assert.Equal("We fly at dawn.", GameSession.Field<UIText>(info, "_descriableText").text);
            Assert.Equal(1, (int)ServerGuildState()["guilds"]["501"]["guild"]["preference"]["joinType"]);

            // A name of three letters is refused by the screen; the guild's first rename is free.
            long crystals = GameData.actor.GetMoney(92).amount;
            Click(setting);
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildSettingView>()));
            Click(GameSession.Field<UIButton>(settings, "_changeNameButton"));
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildChangeNameView>()));
            GuildChangeNameView rename = APIGame.viewManager.GetView<GuildChangeNameView>();
            GameSession.Field<InputField>(rename, "_inputField").text = "Wyr";
            Click(GameSession.Field<UIButton>(rename, "_confirmButton"));
            Host.RunUntil(() => false, 30);
            Assert.True(GameSession.Shown<GuildChangeNameView>());
            GameSession.Field<InputField>(rename, "_inputField").text = "Wyverns";
            Click(GameSession.Field<UIButton>(rename, "_confirmButton"));
            Assert.True(Host.RunUntil(() => !GameSession.Shown<GuildChangeNameView>()));
            Assert.Equal("Wyverns", GameSession.Field<UIText>(view, "_guildNameText").text);
            Assert.Equal("Wyverns", guild.guildDashboard.actorGuild.guild.name);
            Assert.Equal(crystals, GameData.actor.GetMoney(92).amount);
        }
        finally
        {
            PutBackTheDragons(saved);
        }
        BackToMainCity();
    }

    [Fact]
    public void TheLeaderTakesInAnApplicantRanksAndExpelsAMemberAndMailsTheGuild()
    {
        GuildViewModel guild = APIGame.viewModelManager.guildViewModel;
        JToken saved = LeadTheDragons();
        try
        {
            // Dana's application, accepted from the recruit list of the info tab: she is a member, and the info tab
            // stays the one shown.
            GuildMainView view = OpenGuild();
            Click(GameSession.Field<UIButton>(view, "_memberButton"));
            Click(GameSession.Field<UIButton>(view, "_infoButton"));
            object info = GameSession.Field<object>(view, "_guildInfoView");
            Click(GameSession.Field<UIButton>(info, "_recruitButton"));
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildRecruitView>()));
            GuildRecruitCell applicant = Cell<GuildRecruitCell>(GameSession.Field<TableView>(APIGame.viewManager.GetView<GuildRecruitView>(), "_tableView"), c => c.gameObject.activeInHierarchy);
            UIButton accept = GameSession.Field<UIButton>(applicant, "_acceptButton");
            UIEventTriggerInScrollRect.Get(accept.gameObject).onClick(accept.gameObject);
            Assert.True(Host.RunUntil(() => guild.GetMemberRecord(20005) != null));
            Assert.Equal(1, guild.GetMemberRecord(20005).member.roleId);
            Assert.Equal("4/50", GameSession.Field<UIText>(view, "_memberIdNum").text);
            Assert.False(GameSession.Field<UIComponents>(view, "_guildMemberUIComponents").gameObject.activeSelf);
            Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<GuildRecruitView>(), "_closeButton"));

            // Bob, a member, is made an elder, then an elder no more, then sent away.
            Click(GameSession.Field<UIButton>(view, "_memberButton"));
            TableView members = GameSession.Field<TableView>(GameSession.Field<object>(view, "_guildMemberView"), "_tableView");
            System.Action<string, int> onBob = (button, roleId) =>
            {
                GuildMainView.GuildMemberView.GuildMemberCell bob = Cell<GuildMainView.GuildMemberView.GuildMemberCell>(members, c => GameSession.Field<ActorGuildRecord>(c, "_vo") == guild.GetMemberRecord(20003));
                UIButton open = GameSession.Field<UIButton>(bob, "_memberButton");
                UIEventTriggerInScrollRect.Get(open.gameObject).onClick(open.gameObject);
                Assert.True(Host.RunUntil(() => GameSession.Shown<GuildPlayerProfileView>()));
                Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<GuildPlayerProfileView>(), button));
                if (roleId == 0)
                {
                    Confirm();
                }
                Assert.True(Host.RunUntil(() => roleId == 0 ? guild.GetMemberRecord(20003) == null : guild.GetMemberRecord(20003).member.roleId == roleId));
                Assert.True(Host.RunUntil(() => !GameSession.Shown<GuildPlayerProfileView>()));
            };
            onBob("_appointmentMasterButton", 2);
            onBob("_dismissElderButton", 1);
            onBob("_dismissElderButton", 0);
            Assert.Null(guild.GetDonationRequest(20003));
            Assert.Equal("3/50", GameSession.Field<UIText>(view, "_memberIdNum").text);

            // A guild mail: the player, a member too, finds it in his mailbox, reads it and deletes it.
            Click(GameSession.Field<UIButton>(view, "_infoButton"));
            Click(GameSession.Field<UIButton>(info, "_mailButton"));
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildMailView>()));
            GuildMailView mail = APIGame.viewManager.GetView<GuildMailView>();
            GameSession.Field<InputField>(mail, "_titleInput").text = "Meeting";
            GameSession.Field<InputField>(mail, "_sendInput").text = "Tonight at the camp.";
            Click(GameSession.Field<UIButton>(mail, "_sendButton"));
            Assert.True(Host.RunUntil(() => !GameSession.Shown<GuildMailView>()));
        }
        finally
        {
            PutBackTheDragons(saved);
        }
        BackToMainCity();
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_mailButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MailMainView>()));
        MailMainView mailbox = APIGame.viewManager.GetView<MailMainView>();
        TableViewCell sent = null;
        Assert.True(Host.RunUntil(() => (sent = mailbox.GetComponentsInChildren<TableViewCell>().FirstOrDefault(c => c.GetType().Name == "MailMainCell"
            && ((ActorMail)c.GetType().GetField("_actorMail").GetValue(c)).mail.subject == "Meeting")) != null, 300));
        Assert.Equal(GameData.actor.name, ((ActorMail)sent.GetType().GetField("_actorMail").GetValue(sent)).mail.sender.name);
        GameSession.Field<Button>(sent, "_openButton").onClick.Invoke();
        Assert.True(Host.RunUntil(() => GameSession.Shown<MailDetailView>()));
        APIGame.viewManager.HideView<MailDetailView>();
        Click(GameSession.Field<Button>(mailbox, "_deleteAll"));
        Assert.True(Host.RunUntil(() => !GameSession.Field<System.Collections.Generic.List<ActorMail>>(mailbox, "_actorMailList").Any(m => m.mail.subject == "Meeting")));
        BackToMainCity();
    }

    [Fact]
    public void AfterTheExpeditionSeasonItsAwardIsTakenAndLastWeeksGuildChestIsOpened()
    {
        GuildViewModel guild = APIGame.viewModelManager.guildViewModel;
        // The season ends by the server's clock only: the stand-in's season is made to have ended half a day ago (the
        // test's own edit, put back at the end), and the game is entered again, as a player who comes back later.
        JObject season = (JObject)ServerGuildState()["expedition"]["season"];
        JToken end = season["endDays"];
        season["endDays"] = -0.5;
        try
        {
            InAgain(() => guild.actorGuildExpeditionDashboard != null && guild.actorGuildExpeditionDashboard.actorSeason.status == 2);
            Assert.True(GameSession.Field<GameObject>(APIGame.viewManager.GetView<MainCityView>(), "_guildRedPoint").activeSelf);

            // The guild's screen offers the award: the gold and the hero cards of the level the guild's points reached.
            GuildMainView view = OpenGuild();
            long gold = DataHelper.GetAwards(guild.GetBossRewardMatrixsOnLevel().First(m => m.rewardType == "award").rewardCode)[0].amount;
            long gold0 = GameData.actor.GetMoney(91).amount;
            Click(GameSession.Field<UIButton>(view, "_claimBtn"));
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildExpeditionRewardView>()));
            Assert.True(Host.RunUntil(() => GameData.actor.GetMoney(91).amount == gold0 + gold));
            GuildExpeditionRewardView reward = APIGame.viewManager.GetView<GuildExpeditionRewardView>();
            Assert.Equal(2, GameSession.Field<ActorChanges>(reward, "_actorChanges").acquisitions.Count);
            Assert.NotEqual(2, guild.actorGuildExpeditionDashboard.actorSeason.status);
            Click(GameSession.Field<UIButton>(reward, "_closeBtn"));

            // The season over, last week's guild chest takes its place: the player took part, and opens his chest.
            Assert.True(Host.RunUntil(() => GameSession.Field<GameObject>(view, "_guildLeftChest").activeSelf));
            Assert.True(GameSession.Field<UIButton>(view, "_guildChestBgBtn").gameObject.activeSelf);
            long gold1 = GameData.actor.GetMoney(91).amount;
            UIButton chest = GameSession.Field<UIButton>(view, "_guildChestImageBtn");
            Click(chest);
            Assert.True(Host.RunUntil(() => guild.GetActorGuildChestVo().status == 2));
            Assert.InRange(GameData.actor.GetMoney(91).amount - gold1, 20, 40);

            // Opened, the chest tells its rules and the chest of each level.
            Click(chest);
            Assert.True(Host.RunUntil(() => GameSession.Shown<GuildChestRuleView>()));
            GuildChestRuleView rules = APIGame.viewManager.GetView<GuildChestRuleView>();
            Assert.Equal(DataHelper.GuildChests().Count, rules.GetNumberOfRowsForTableView(GameSession.Field<TableView>(rules, "_tableView")));
            Click(GameSession.Field<Button>(rules, "_closeBtn"));

            // The chest's tab ranks the members who took part by their points; Bob took none.
            Click(GameSession.Field<UIButton>(view, "_guildChestButton"));
            Assert.True(Host.RunUntil(() => guild.activeMemberGuildChest.Count == 2));
            Assert.Equal(new[] { "Ally", GameData.actor.name }, guild.activeMemberGuildChest.Select(c => c.member.actor.name));
            Assert.Equal("Bob", Assert.Single(guild.notActiveMemberGuildChest).member.actor.name);
        }
        finally
        {
            season["endDays"] = end;
            InAgain(() => guild.IsShowExpeditionUI());
        }
    }

    [Fact]
    public void AnExpeditionTicketIsBoughtForCrystalsAndAMembersBestTeamAndTheBossAreShown()
    {
        GuildViewModel guild = APIGame.viewModelManager.guildViewModel;
        GuildExpeditionView view = OpenGuildExpedition();
        int tickets = guild.GetPlayerExpeditionTickets();
        long crystals = GameData.actor.GetMoney(92).amount;
        Click(GameSession.Field<UIButton>(view, "_addBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildExpeditionPopView>()));
        // The window's last way to a ticket, scrolled to: crystals.
        GuildExpeditionPopView pop = APIGame.viewManager.GetView<GuildExpeditionPopView>();
        TableView ways = GameSession.Field<TableView>(pop, "_tableView");
        Host.RunUntil(() => false, 5);
        ways.scrollY = ways.GetScrollYForRow(2, false);
        GetTicketItem buy = Cell<GetTicketItem>(ways, c => GameSession.Field<UIText>(c, "_contentText").text == APIGame.LOC_TEXT("GUILD_EXPEDITION_018", guild.GetTicketPrice()));
        Click(GameSession.Field<UIButton>(buy, "_btn"));
        Assert.True(Host.RunUntil(() => guild.GetPlayerExpeditionTickets() == tickets + 1));
        Assert.Equal(crystals - guild.GetTicketPrice(), GameData.actor.GetMoney(92).amount);
        Assert.Equal((tickets + 1).ToString(), GameSession.Field<UIText>(view, "_ticketsCountText").text);
        Click(GameSession.Field<UIButton>(pop, "_closeBtn"));

        // Ally's place in the ranking opens the ranking's details, with the heroes of her best team.
        GuildExpeditionRankCell ally = Cell<GuildExpeditionRankCell>(GameSession.Field<TableView>(view, "_tableView"), c => GameSession.Field<long>(c, "itemPlayId") == 20002);
        UIEventTriggerInScrollRect.Get(ally.gameObject).onClick(ally.gameObject);
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildExpeditionRankDetailView>()));
        GuildExpeditionRankDetailView detail = APIGame.viewManager.GetView<GuildExpeditionRankDetailView>();
        RankDetailCell allyDetail = Cell<RankDetailCell>(GameSession.Field<TableView>(detail, "_tableView"), c => GameSession.Field<UIText>(c, "_playerNameText").text == "Ally");
        Assert.NotNull(allyDetail);
        Assert.Equal(2, GameSession.Field<System.Collections.Generic.List<GameObject>>(allyDetail, "_cardList").Count(c => c.activeSelf));
        Click(GameSession.Field<Button>(detail, "_closeBtn"));

        // The boss's details name its skills.
        Click(GameSession.Field<UIButton>(view, "_bossInfoBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<GuildExpeditionBossInfoView>()));
        Assert.Equal(guild.GetBossSkills(0).Count, GameSession.Field<System.Collections.Generic.List<SkillIcon>>(APIGame.viewManager.GetView<GuildExpeditionBossInfoView>(), "_skillIcons").Count);
        Assert.NotEmpty(guild.GetBossSkills(0));
        BackToMainCity();
    }

    [Fact]
    public void ThePlayersFriendlyMatchIsTakenUpByAMemberAndFoughtToItsResult()
    {
        FriendlyBattleViewModel friendly = APIGame.viewModelManager.friendlyBattleViewModel;
        ChatView chat = OpenFriendlyBattles();
        Assert.True(Host.RunUntil(() => friendly.dashboard != null));
        StartAFriendlyMatch(chat);

        // The match waits; at its next keep-alive Bob takes it up, and the game's beginning comes over the message
        // channel: the battle loads, Bob attacking the player.
        Assert.True(Host.RunUntil(() => friendly.isMatching));
        GuildFriendlyCombatFinishResult result = FightTheFriendlyGame(friendly, "20003", GameData.actor.id.ToString());
        Assert.Equal("Bob", result.challenger.name);
        Assert.False(friendly.isMatching);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<ArenaReportView>(), "_endButton"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<CombatView>(), 600));
        BackToMainCity();
    }
}
