/*
 * Drives the booted game through its player services as xUnit facts, working each one from the
 * main city the way a player would. Each fact presses buttons by calling their UI event triggers
 * directly. It waits with Host.RunUntil for views or data to change, and reads private view fields
 * through GameSession.Field or reflection. Toast texts are read through ToastAfter, which first
 * waits out any earlier toast. Most facts end with BackToMainCity so the next one starts from the
 * same screen. The last fact edits the server's JSON state, so it puts the changed values back and
 * logs in again before it returns.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 3, 13, 15, 29, 30, 32, 33: the player services, each started from the main city as the player starts it.
[Collection("game")]
public class ServiceTests
{
    /// <summary>
    /// The booted game xUnit injects for the "game" collection; only the mine fact reads it, to
    /// reach the server's state.
    /// </summary>
    private readonly BootedGame _game;

    /// <summary>
    /// xUnit builds a new instance for every fact, so these checks run before each one. The game
    /// must already be in the main city, and the popups an entry leaves behind are cleared.
    /// </summary>
    public ServiceTests(BootedGame game)
    {
        _game = game;
        Assert.True(_game.InMainCity);
        CloseEntryPopups();
    }

    // The post-entry queue (the producer notice, the bind-guest prompt) is closed as the player closes it.
    private static void CloseEntryPopups()
    {
        // The result is not checked: if the HUD is still shown after the limit of 300, the method
        // goes on anyway.
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        // Pops every view stacked above the main city.
        APIGame.viewManager.PopViewUntil<MainCityView>();
        // The condition is never true, so this only runs the host to its limit of 5 and lets the
        // pops settle.
        Host.RunUntil(() => false, 5);
    }

    /// <summary>
    /// Fires the onClick handler of the object's UIEventTrigger with the object itself, as a tap
    /// would, without going through input events.
    /// </summary>
    private static void Click(Component button)
    {
        UIEventTrigger.Get(button.gameObject).onClick(button.gameObject);
    }

    /// <summary>
    /// Does the same for objects inside a scroll rect, whose clicks go through
    /// UIEventTriggerInScrollRect rather than UIEventTrigger.
    /// </summary>
    private static void ClickInScroll(Component button)
    {
        UIEventTriggerInScrollRect.Get(button.gameObject).onClick(button.gameObject);
    }

    // The text of the toast shown after the action, once any earlier toast has gone.
    private static string ToastAfter(System.Action action)
    {
        // Waiting out an earlier toast first makes sure the text read below belongs to this action
        // and not to one before it.
        Host.RunUntil(() => !GameSession.Shown<Toast>(), 300);
        action();
        // The fact fails if no toast appears within 1200.
        Assert.True(Host.RunUntil(() => GameSession.Shown<Toast>(), 1200));
        return GameSession.Field<UIText>(APIGame.viewManager.GetView<Toast>(), "_text").text;
    }

    private static UIComponents Parts(BaseView view)
    {
        // The lookup goes through typeof(BaseView), not view.GetType(), because GetField with
        // NonPublic does not return private fields declared on a base class.
        return (UIComponents)typeof(BaseView).GetField("_uiComponents", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view);
    }

    // A tab button of the rank list: its button table holds them by name.
    private static Component TabButton(RankListView view, string table, string name)
    {
        // table names a dictionary field on the view. Keys are compared by their ToString text,
        // and a match returns that entry's btn field. If no key matches, the null result makes
        // Click or ClickInScroll throw when they read gameObject.
        foreach (System.Collections.DictionaryEntry entry in GameSession.Field<System.Collections.IDictionary>(view, table))
        {
            if (entry.Key.ToString() == name)
            {
                return GameSession.Field<Component>(entry.Value, "btn");
            }
        }
        return null;
    }

    private static long Money(int currency)
    {
        // The amount the actor holds of the given currency id.
        return GameData.actor.GetMoney(currency).amount;
    }

    private static void BackToMainCity()
    {
        // Same steps as CloseEntryPopups, but this one asserts that the main city is reached.
        Host.RunUntil(() => !GameSession.Shown<HUDView>(), 300);
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Assert.True(GameSession.RunUntilMainCity());
    }

    [Fact]
    public void TheDailyTasksListAndACompletedTasksRewardIsPicked()
    {
        // Currency 91 is read before the task opens so the claim can be checked as an exact rise.
        long gold = Money(91);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<HeaderView>(), "_taskButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<DailyTaskView>()));
        DailyTaskView view = APIGame.viewManager.GetView<DailyTaskView>();
        List<TaskItem> items = GameSession.Field<List<TaskItem>>(view, "_taskItemList");
        // Only active task items are counted; the list may hold inactive items too.
        Assert.Equal(3, items.FindAll(i => i.gameObject.activeSelf).Count);
        Assert.Equal("0/30", GameSession.Field<UIText>(view, "_sliderText").text);

        // The completed task comes first; its reward is shown, then claimed.
        UIEventTriggerInScrollRect.Get(items[0].gameObject).onClick(items[0].gameObject);
        // Tapping the first item opens the reward view; its claim button then collects the reward.
        Assert.True(Host.RunUntil(() => GameSession.Shown<TaskRewardView>()));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<TaskRewardView>(), "_claimButton"));
        // The reward panel shows the gold picked.
        Assert.True(Host.RunUntil(() => GameSession.Shown<ItemRewardView>()
            && System.Array.Exists(APIGame.viewManager.GetView<ItemRewardView>().GetComponentsInChildren<Text>(true), t => t.text == "+ 50")));
        // The balance must rise by exactly the 50 shown on the reward panel.
        Assert.True(Host.RunUntil(() => Money(91) == gold + 50));
        // The dashboard's task at [1][1] must reach the awarded status, so the same task cannot be
        // claimed again.
        Assert.True(Host.RunUntil(() => APIGame.viewModelManager.taskViewModel.actorTaskDashboard.tasks[1][1].status == GameConstant.TASK_STATUS_AWARDED));
        BackToMainCity();
    }

    [Fact]
    public void AGiftCodeIsClaimedAndAnEmptyOneIsRefused()
    {
        // The gift code view is opened by a module event rather than by a button.
        APIGame.moduleManager.DispaterEventToModule("TaskModule", "TaskModule_GiftCodeView_show", null);
        Assert.True(Host.RunUntil(() => GameSession.Shown<GiftCodeView>()));
        GiftCodeView view = APIGame.viewManager.GetView<GiftCodeView>();
        InputField input = GameSession.Field<InputField>(view, "_giftCodeInput");
        UIButton ok = GameSession.Field<UIButton>(view, "_okButton");

        // A code of spaces only gets the same toast as an empty one, and the view stays open.
        input.text = "   ";
        Assert.Equal("Please enter a gift code.", ToastAfter(() => Click(ok)));
        Assert.True(GameSession.Shown<GiftCodeView>());

        long crystals = Money(92);
        input.text = "welcome2024";
        Click(ok);
        Assert.True(Host.RunUntil(() => GameSession.Shown<GiftCodeRewardView>()));
        // Checked without waiting: the balance must already be 20 higher once the reward view is
        // shown.
        Assert.Equal(crystals + 20, Money(92));
        BackToMainCity();
    }

    [Fact]
    public void MailListsItsAttachmentsAreCollectedAndReadMailIsDeleted()
    {
        long gold = Money(91);
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_mailButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MailMainView>()));
        MailMainView view = APIGame.viewManager.GetView<MailMainView>();
        // Exactly two mails are listed, so the "no mail" label must be hidden.
        Assert.Equal(2, GameSession.Field<List<ActorMail>>(view, "_actorMailList").Count);
        Assert.False(GameSession.Field<UIText>(view, "_text_receive_no_mail").gameObject.activeSelf);

        // Open-all collects the attachments of both mails, 200 of currency 91 in total. It also
        // brings up a detail view, which is hidden directly.
        Click(GameSession.Field<Button>(view, "_openAll"));
        Assert.True(Host.RunUntil(() => Money(91) == gold + 200));
        Assert.True(Host.RunUntil(() => GameSession.Shown<MailDetailView>()));
        APIGame.viewManager.HideView<MailDetailView>();

        // Delete-all empties the list and brings the "no mail" label back.
        Click(GameSession.Field<Button>(view, "_deleteAll"));
        Assert.True(Host.RunUntil(() => GameSession.Field<UIText>(view, "_text_receive_no_mail").gameObject.activeSelf));
        Assert.Empty(GameSession.Field<List<ActorMail>>(view, "_actorMailList"));
        BackToMainCity();
    }

    [Fact]
    public void TheLadderLeaderboardsShowTheLaddersScore()
    {
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_pvpRankButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<RankListView>()));

        // The group's board: the players, the player with the score of his ladder.
        RankListView view = APIGame.viewManager.GetView<RankListView>();
        RankListViewModel ranks = APIGame.viewModelManager.rankListViewModel;
        // The ladder score comes from the data loaded at login; both boards are compared against
        // it.
        double score = GameData.initialBean.pvpDashboard.score;
        // _currentData stays null until the board's data has arrived.
        Assert.True(Host.RunUntil(() => GameSession.Field<List<RankPlayerVO>>(view, "_currentData") != null));
        Assert.Contains(GameSession.Field<List<RankPlayerVO>>(view, "_currentData"), p => p.id == GameData.actor.id && p.ladderScore == score);
        Assert.Equal(score, ranks.myGroupScore);

        // The global tab asks the server for the season's ladder: the seeded rivals and the players, by score.
        ClickInScroll(TabButton(view, "TopBtnDicts", "GlobalTipBtn"));
        // A global rank above 0 shows that the server's reply has arrived.
        Assert.True(Host.RunUntil(() => ranks.myGlobalRank > 0));
        Assert.Equal(score, ranks.myLadderScore);
        List<RankPlayerVO> shown = GameSession.Field<List<RankPlayerVO>>(view, "_currentData");
        // The rank counts only strictly higher scores. For example, if two shown players score
        // above the player, the rank must be 3; equal scores do not push the rank down.
        Assert.Equal(1 + shown.FindAll(p => p.ladderScore > score).Count, ranks.myGlobalRank);
        Assert.Contains(shown, p => p.name == "Aldric");
        BackToMainCity();
    }

    [Fact]
    public void TheProfileRenamesThePlayerAndRefusesAnEmptyName()
    {
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_heroInfo"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<PlayerInfoView>()));
        PlayerInfoView info = APIGame.viewManager.GetView<PlayerInfoView>();
        ClickInScroll(GameSession.Field<Component>(info, "bt_rename"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChangeNameView>()));
        ChangeNameView rename = APIGame.viewManager.GetView<ChangeNameView>();
        UIComponents parts = Parts(rename);

        // An empty name is refused with the length toast, and the actor's name stays unchanged.
        parts.inputs[0].text = string.Empty;
        Assert.Equal("A name has 4 to 14 letters.", ToastAfter(() => Click(parts.buttons[1])));
        Assert.Equal("Tester", GameData.actor.name);
        // Nine Hangul letters are as wide as 18 Latin ones: too long.
        parts.inputs[0].text = "가나다라마바사아자";
        Assert.Equal("A name has 4 to 14 letters.", ToastAfter(() => Click(parts.buttons[1])));
        Assert.Equal("Tester", GameData.actor.name);

        // A valid name is saved, the rename view closes, and the profile's fourth text shows the
        // new name. freeNameChange turning false shows that the free rename has been used.
        parts.inputs[0].text = "Sir Tester";
        Click(parts.buttons[1]);
        Assert.True(Host.RunUntil(() => GameData.actor.name == "Sir Tester"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<ChangeNameView>()));
        Assert.Equal("Sir Tester", Parts(info).texts[3].text);
        Assert.False(GameData.actor.freeNameChange);
        BackToMainCity();
    }

    [Fact]
    public void TheProfileSetsMusicSoundTitleCountryAndLanguageAndShowsTheFaces()
    {
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_heroInfo"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<PlayerInfoView>()));
        PlayerInfoView info = APIGame.viewManager.GetView<PlayerInfoView>();

        // Music and sound: each toggle switched off, then on again, through the audio manager.
        AudioSource music = GameSession.Field<AudioSource>(APIGame.audioManager, "_bgmSource");
        // Each toggle's isOn is set before the click so that the click handler reads the new
        // state.
        foreach (string name in new[] { "_musicBgToggle", "_musicEffectToggle" })
        {
            Toggle toggle = GameSession.Field<Toggle>(info, name);
            Assert.True(toggle.isOn);
            toggle.isOn = false;
            ClickInScroll(toggle);
            // The music toggle is checked against isBGMOpen and the sound toggle against
            // isSoundFxOpen.
            Assert.False(name == "_musicBgToggle" ? APIGame.audioManager.isBGMOpen : APIGame.audioManager.isSoundFxOpen);
            // Only the music toggle mutes the background source; after the sound toggle is
            // switched off, music.mute must still be false.
            Assert.Equal(name == "_musicBgToggle", music.mute);
            toggle.isOn = true;
            ClickInScroll(toggle);
        }
        Assert.True(APIGame.audioManager.isBGMOpen && APIGame.audioManager.isSoundFxOpen && !music.mute);

        // A collected title not worn is put on.
        ClickInScroll(GameSession.Field<Component>(info, "_changeTitleButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChooseTitleView>()));
        ChooseTitleView titles = APIGame.viewManager.GetView<ChooseTitleView>();
        List<PlayerTitleVO> titleList = GameSession.Field<List<PlayerTitleVO>>(titles, "_titles");
        // The first title that is unlocked and not worn. The same index selects its item in
        // _titleItems, so the two lists run in the same order.
        int chosen = titleList.FindIndex(t => !t.isLock && !t.isEquip);
        int titleId = titleList[chosen].id;
        // The title the actor wears now must be the one marked as equipped.
        Assert.Contains(titleList, t => t.isEquip && t.id == GameData.actor.title.id);
        GameObject titleItem = GameSession.Field<List<GameObject>>(titles, "_titleItems")[chosen];
        UIEventTrigger.Get(titleItem).onClick(titleItem);
        Assert.True(Host.RunUntil(() => GameData.actor.title.id == titleId));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<ChooseTitleView>()));

        // The faces: a locked one tells how it is unlocked; an unlocked one not worn is put on and shown.
        ClickInScroll(GameSession.Field<Component>(info, "_userLogoBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChooseUserLogoView>()));
        ChooseUserLogoView faces = APIGame.viewManager.GetView<ChooseUserLogoView>();
        UserLogoItem[] items = null;
        // The assignment inside the condition keeps the items found once the face list has filled
        // in.
        Assert.True(Host.RunUntil(() => (items = faces.GetComponentsInChildren<UserLogoItem>()).Length > 0));
        // Exactly one face is locked; its dictionary value is the unlock text the toast must show.
        KeyValuePair<int, string> locked = Assert.Single(GameSession.Field<Dictionary<int, string>>(faces, "_lockedFaces"));
        int face = GameData.actor.face.id;
        Assert.Equal(locked.Value, ToastAfter(() => Click(System.Array.Find(items, i => i.faceId == locked.Key))));
        // Tapping the locked face must not change the worn face.
        Assert.Equal(face, GameData.actor.face.id);
        // Picks a face that is neither the worn one nor the locked one.
        int unlocked = GameSession.Field<List<int>>(faces, "_faceIds").Find(id => id != face && id != locked.Key);
        Click(System.Array.Find(items, i => i.faceId == unlocked));
        Assert.True(Host.RunUntil(() => GameData.actor.face.id == unlocked && !GameSession.Shown<ChooseUserLogoView>()));
        // The profile's first image must change to the icon of the newly worn face.
        Assert.True(Host.RunUntil(() => Parts(info).images[0].sprite.name == GameData.actor.face.resource.icon));

        // Another country's flag is chosen.
        ClickInScroll(GameSession.Field<Component>(info, "_countryBtn"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChooseCountryView>()));
        CountryItem flag = null;
        // Waits for a flag whose country differs from the actor's; flags without country data are
        // skipped.
        Assert.True(Host.RunUntil(() => (flag = System.Array.Find(APIGame.viewManager.GetView<ChooseCountryView>().GetComponentsInChildren<CountryItem>(), c => c.country != null && c.country.belongTo != GameData.actor.country)) != null));
        string country = flag.country.belongTo;
        ClickInScroll(flag);
        Assert.True(Host.RunUntil(() => GameData.actor.country == country));
        // Checked without waiting: the country view must already be closed once the country has
        // changed.
        Assert.False(GameSession.Shown<ChooseCountryView>());

        // Another language, confirmed, is kept for the next start and named on the profile; then the first again.
        string language = APIGame.languageManager.language;
        ClickInScroll(GameSession.Field<Component>(info, "bt_choose_language"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ChooseLanguageView>()));
        ChooseLanguageCell[] cells = null;
        Assert.True(Host.RunUntil(() => (cells = APIGame.viewManager.GetView<ChooseLanguageView>().GetComponentsInChildren<ChooseLanguageCell>()).Length > 1));
        int current = APIGame.languageManager.config.languages.FindIndex(l => l.language == language);
        // Switches to another language and then back. For example, if the current index is 0, the
        // loop visits 1 and then 0; otherwise it visits 0 and then the current index.
        foreach (int index in new[] { current == 0 ? 1 : 0, current })
        {
            // The cell is found by its private index field, which matches the position in the
            // config's language list.
            ClickInScroll(System.Array.Find(cells, c => GameSession.Field<int>(c, "index") == index));
            // Every switch asks for confirmation, which is accepted with the small window's ok
            // button.
            Assert.True(Host.RunUntil(() => GameSession.Shown<SmallWindowView>()));
            Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SmallWindowView>(), "_okBtn"));
            Assert.True(Host.RunUntil(() => APIGame.languageManager.language == APIGame.languageManager.config.languages[index].language));
            // The profile's tenth text must name the chosen language, and PlayerPrefs must hold
            // the same language for the next start.
            Assert.Equal(APIGame.languageManager.config.languages[index].name, Parts(info).texts[9].text);
            Assert.Equal(APIGame.languageManager.language, PlayerPrefs.GetString("PREFS_KEY_LANGUAGE"));
        }
        BackToMainCity();
    }

    [Fact]
    public void TheMainCitysAdOfferWaitsForAnAdThatNeverLoads()
    {
        // The daily ad task is open and the player has not topped up, but the ad network has no ad loaded.
        Assert.Equal(GameConstant.TASK_STATUS_ACCEPT, GameData.actor.tasks[GameConstant.TASK_TYPE_DAILY][3001].status);
        Assert.True(GameData.actor.topupPoints < 100);
        Assert.False(APIGame.adManager.IsReady());

        // Back in the main city: no ad offer is shown; the city waits for an ad instead of counting to tomorrow.
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_heroInfo"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<PlayerInfoView>()));
        BackToMainCity();
        MainCityView city = APIGame.viewManager.GetView<MainCityView>();
        // The condition is never true, so this lets 5 rounds pass and gives the city time to run
        // its ad checks.
        Host.RunUntil(() => false, 5);
        Assert.False(GameSession.Field<Button>(city, "adButton").gameObject.activeSelf);
        // The city must be waiting for an ad, with the ad button hidden and no countdown running.
        Assert.True(GameSession.Field<bool>(city, "isWaitingForAd"));
        Assert.False(GameSession.Field<bool>(city, "adCountDown"));
        // The task keeps its accepted status because no ad was watched.
        Assert.Equal(GameConstant.TASK_STATUS_ACCEPT, GameData.actor.tasks[GameConstant.TASK_TYPE_DAILY][3001].status);
    }

    [Fact]
    public void TheEntryShowsTheProducerNoticeThenTheBindGuestPromptOnce()
    {
        // A first entry of this player (the prompt is asked once per player): back to loading and in again.
        PlayerPrefs.DeleteKey("PREFS_KEY_BIND_GUEST_ASKED_" + GameData.actor.id);
        // Goes back to loading, logs in again and waits until the small window is shown.
        Assert.True(GameSession.RunLogin(() => GameUtil.BackToMainLoading(true), () => GameSession.Shown<SmallWindowView>()));

        List<BaseView> stack = APIGame.viewManager.GetStackViews();
        // On the view stack the producer notice lies directly under the prompt, which is on top.
        Assert.IsType<GameProduceView>(stack[stack.Count - 2]);
        SmallWindowView prompt = Assert.IsType<SmallWindowView>(stack[stack.Count - 1]);
        Assert.Equal("You are playing as a guest. Bind your account to keep your progress safe?", GameSession.Field<IconText>(prompt, "_content").text);

        // Declined, it closes and leaves the guest as it is; the notice's own button closes it.
        Click(GameSession.Field<Button>(prompt, "_cancelBtn"));
        Assert.True(Host.RunUntil(() => !GameSession.Shown<SmallWindowView>()));
        // Declining must keep the user a guest.
        Assert.True(GameData.msInitData.gameUser.guest);
        // The notice's first button closes it.
        Click(Parts(APIGame.viewManager.GetView<GameProduceView>()).buttons[0]);
        Assert.True(Host.RunUntil(() => !GameSession.Shown<GameProduceView>()));

        // Not asked again at the next entry.
        Assert.True(GameSession.RunLogin(() => GameUtil.BackToMainLoading(true), () => GameSession.Shown<GameProduceView>()));
        // Runs the host to its limit of 30 so that a late prompt has time to appear before the
        // check.
        Host.RunUntil(() => false, 30);
        Assert.False(GameSession.Shown<SmallWindowView>());
        BackToMainCity();
    }

    [Fact]
    public void HelpIsAskedOfTheHelpDeskFromTheProfile()
    {
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<MainCityView>(), "_heroInfo"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<PlayerInfoView>()));
        ClickInScroll(GameSession.Field<Component>(APIGame.viewManager.GetView<PlayerInfoView>(), "_helpButton"));
        // Checked without waiting: the help button must already have made the onShowFAQsClick
        // call.
        Assert.Equal("onShowFAQsClick", HelpshiftExampleScript.Instance.LastCall);
        BackToMainCity();
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesRemindersAndAResumeLinkOpensItsScreen()
    {
        LocalNotificationManager notifications = LocalNotificationManager.eventGo.GetComponent<LocalNotificationManager>();
        // Pausing the engine stands for the app going to the background, which schedules the
        // reminders.
        Engine.Pause(true);
        Assert.NotEmpty(notifications.scheduledNotifications);
        List<string> links = new List<string>();
        foreach (LocalNotificationManager.LocalNotificationData reminder in notifications.scheduledNotifications)
        {
            // Every reminder must lie in the future.
            Assert.True(reminder.time > System.DateTime.Now);
            // Reminders that carry resume data decode to an open id, which must be the actor's id,
            // and an activity, which is collected.
            if (!string.IsNullOrEmpty(reminder.resume))
            {
                string openId, activity;
                GameUtil.DecodeResumeData(reminder.resume, out openId, out activity);
                Assert.Equal(GameData.actor.id.ToString(), openId);
                links.Add(activity);
            }
        }
        // One reminder must link to "arena", and one must have id 2.
        Assert.Contains("arena", links);
        Assert.Contains(notifications.scheduledNotifications, reminder => reminder.id == 2);
        // Resuming must clear every scheduled reminder.
        Engine.Pause(false);
        Assert.Empty(notifications.scheduledNotifications);

        // The expedition reminder, tapped: the game comes back and opens the expeditions.
        SDKResultHandler.Resume(GameUtil.EncodeResumeData(GameData.actor.id.ToString(), "entrust"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ExpeditionsView>()));
        BackToMainCity();
    }

    [Fact]
    public void TheAdvanceMenuRefusesTheLockedMineUntilAHeroUpgradeRaisesThePlayersLevel()
    {
        // The stand-in's player a level lower, its exp at the level's: in again, the mine (level 10) is locked.
        object state = GameSession.ServerState(_game);
        // The actor's JSON in the server state; it is edited in place, so the next login reads the
        // changes.
        JObject actor = GameSession.Field<JObject>(state, "Actor");
        // Keeps the exp token and the hero's level so they can be put back at the end.
        JToken exp = actor["exp"];
        int level = GameData.actor.level, heroLevel = GameData.actor.GetActorMercenary(103).level;
        actor["level"] = level - 1;
        // Sets exp to the value listed for the current level in actorLevels. For example, for a
        // player at level 12 the state gets level 11 and the exp of actorLevels["12"].
        actor["exp"] = GameSession.Field<JObject>(state, "Dashboards")["heroRules"]["actorLevels"][level.ToString()]["exp"];
        // Logs in again and waits for the notice and for the lowered level to show.
        Assert.True(GameSession.RunLogin(() => GameUtil.BackToMainLoading(true), () => GameSession.Shown<GameProduceView>() && GameData.actor.level == level - 1));
        CloseEntryPopups();

        // The main city's advance menu names the mine's lock; chosen, the mine shows its unlock tip.
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<MainCityView>(), "_advanceButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<AdvanceMenuView>()));
        UIComponents menu = Parts(APIGame.viewManager.GetView<AdvanceMenuView>());
        // The advance menu's fourth text carries the mine's lock text, and its fifth button is the
        // mine.
        Assert.Equal("The mine unlocks at level 10.", menu.texts[3].text);
        Click(menu.buttons[4]);
        Assert.True(Host.RunUntil(() => GameSession.Shown<SiteTipView>()));
        Assert.Equal("The mine unlocks at level 10.", APIGame.viewManager.GetView<SiteTipView>().GetComponent<UIComponents>().texts[0].text);
        // Closes the tip before the hero is opened.
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<SiteTipView>(), "btClose"));

        // A hero's upgrade brings the player to the level: the level-up screen names the mine it opened.
        APIGame.moduleManager.DispaterEventToModule("HeroesModule", "HeroDetailModule_show", 103, false);
        Assert.True(Host.RunUntil(() => GameSession.Shown<HeroDetailView>()));
        Click(GameSession.Field<Button>(APIGame.viewManager.GetView<HeroDetailView>(), "_upgradeButton"));
        HeroNextLevelInformationView next = null;
        // The view counts only once it is in the manager's _openViews list. The assignment keeps
        // it in next for the upgrade click.
        Assert.True(Host.RunUntil(() => GameSession.Field<List<BaseView>>(APIGame.viewManager, "_openViews").Contains(next = APIGame.viewManager.GetView<HeroNextLevelInformationView>())));
        Click(GameSession.Field<Button>(next, "_upgrade"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<ActorLevelUpView>()));
        ActorLevelUpView levelUp = APIGame.viewManager.GetView<ActorLevelUpView>();
        // The level-up screen must show the level the player had before the lowering.
        Assert.Equal(level.ToString(), GameSession.Field<UIText>(levelUp, "_levelText").text);
        List<GameObject> unlocked = GameSession.Field<List<GameObject>>(levelUp, "_functionItems");
        // Exactly one unlocked function item must be shown, and it must announce the mine.
        Assert.Equal("The mine is unlocked!", Assert.Single(unlocked).GetComponent<UIComponents>().texts[0].text);
        // The close button is held as a GameObject, so its transform is passed to Click as the
        // component.
        Click(GameSession.Field<GameObject>(levelUp, "_closeButton").transform);

        // Now the menu's mine opens.
        APIGame.viewManager.PopViewUntil<MainCityView>();
        Click(GameSession.Field<UIButton>(APIGame.viewManager.GetView<MainCityView>(), "_advanceButton"));
        Assert.True(Host.RunUntil(() => GameSession.Shown<AdvanceMenuView>()));
        menu = Parts(APIGame.viewManager.GetView<AdvanceMenuView>());
        // The menu's text changes from the lock text to the mine's description, and the mine's
        // button now opens the mine arena.
        Assert.Equal("Hold a mine and collect gold.", menu.texts[3].text);
        Click(menu.buttons[4]);
        Assert.True(Host.RunUntil(() => GameSession.Shown<MineArenaView>()));

        // The stand-in's player as it was (the level is back; the exp and the hero's level), in again.
        actor["exp"] = exp;
        actor["mercenaries"]["103"]["level"] = heroLevel;
        // Logs in again and waits until hero 103 shows its old level.
        Assert.True(GameSession.RunLogin(() => GameUtil.BackToMainLoading(true), () => GameSession.Shown<GameProduceView>() && GameData.actor.GetActorMercenary(103).level == heroLevel));
        // Clears the entry popups so the game is left in the main city.
        CloseEntryPopups();
    }
}
