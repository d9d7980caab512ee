/// <summary>
/// Holds the string keys for UI modules and the events that show or hide their screens, so callers
/// can raise and match events through a shared constant instead of retyped text. The file is split
/// into groups, one per module. Each group has one module-key constant, then its event constants,
/// then a static readonly array that lists that group's events. No module key appears in any array;
/// the arrays hold event strings only. The class has no methods and no state apart from those
/// arrays, so no call order applies.
/// </summary>
public class ModuleConstants {
	/// <summary>
	/// Module key for the header group. Its value is the same text as its member name, as is true
	/// of every module key in this class, so a key seen at run time leads straight back to its
	/// constant. Reading a const does not run the class's static initializer, because the compiler
	/// copies the value into each caller.
	/// </summary>
	public const string HeaderModule = "HeaderModule";
	/// <summary>
	/// Event strings follow a Name_show or Name_hide pattern, one pair for each screen.
	/// </summary>
	public const string HeaderModule_show = "HeaderModule_show";
	public const string HeaderModule_hide = "HeaderModule_hide";
	/// <summary>
	/// Lists the two header events, show before hide. Its entries refer to the constants above, so
	/// changing a constant's value changes the array entry as well. The readonly modifier stops the
	/// field from being pointed at another array, but it does not stop code from writing into the
	/// array's elements.
	/// </summary>
	public static readonly string[]
	HeaderModule_events = {
		HeaderModule_show,
		HeaderModule_hide
	};

	/// <summary>
	/// Module key for the login and main-city flow. None of the event names below start with
	/// LoginModule, so an event belongs to this group only because this group's array lists it.
	/// </summary>
	public const string LoginModule = "LoginModule";
	public const string MainLoading_show = "MainLoading_show";
	public const string MainLoading_hide = "MainLoading_hide";
	/// <summary>
	/// ChooseSignIn, RegisterSignIn and SelectServer each have a show event and no matching hide
	/// constant, and PVPMenu below is the same.
	/// </summary>
	public const string ChooseSignIn_show = "ChooseSignIn_show";
	public const string RegisterSignIn_show = "RegisterSignIn_show";
	public const string SelectServer_show = "SelectServer_show";
	/// <summary>
	/// MainCity, ActorLevelUp and the activity views are declared under the login module key, not
	/// under separate keys of their own.
	/// </summary>
	public const string MainCity_show = "MainCity_show";
	public const string MainCity_hide = "MainCity_hide";
	public const string PVPMenu_show = "PVPMenu_show";
	public const string ActorLevelUp_show = "ActorLevelUp_show";
	public const string ActorLevelUp_hide = "ActorLevelUp_hide";
	public const string ChooseUserLogo_show = "ChooseUserLogo_show";
	public const string ChooseUserLogo_hide = "ChooseUserLogo_hide";
	public const string ChooseCountry_show = "ChooseCountry_show";
	public const string ChooseCountry_hide = "ChooseCountry_hide";
	public const string GuideScore_show = "GuideScore_show";
	public const string GuideScore_hide = "GuideScore_hide";
    public const string ActivityView_show = "ActivityView_show";
    public const string ActivityView_hide = "ActivityView_hide";
    public const string AdvanceMenuView_show = "AdvanceMenuView_show";
    public const string AdvanceMenuView_hide = "AdvanceMenuView_hide";
    public const string GameProduceView_show = "GameProduceView_show";
    public const string GameProduceView_hide = "GameProduceView_hide";
    public const string ActivityChallengeView_show = "ActivityChallengeView_show";
    public const string ActivityChallengeView_hide = "ActivityChallengeView_hide";
    public const string ActivityClassicChallengeView_show = "ActivityClassicChallengeView_show";
    public const string ActivityClassicChallengeView_hide = "ActivityClassicChallengeView_hide";
    /// <summary>
    /// Lists all 26 event constants declared for the login group, in the order they are declared.
    /// An event added above becomes part of this group only once it is added to this list as well.
    /// </summary>
    public static readonly string[]
	LoginModule_events = {
		MainLoading_show,
		MainLoading_hide,
		ChooseSignIn_show,
		RegisterSignIn_show,
		SelectServer_show,
		MainCity_show,
		MainCity_hide,
        PVPMenu_show,
		ActorLevelUp_show,
		ActorLevelUp_hide,
		ChooseUserLogo_show,
		ChooseUserLogo_hide,
		ChooseCountry_show,
		ChooseCountry_hide,
		GuideScore_show,
		GuideScore_hide,
        ActivityView_show,
        ActivityView_hide,
        AdvanceMenuView_show,
        AdvanceMenuView_hide,
        GameProduceView_show,
        GameProduceView_hide,
        ActivityChallengeView_show,
        ActivityChallengeView_hide,
        ActivityClassicChallengeView_show,
        ActivityClassicChallengeView_hide
    };

	/// <summary>
	/// Module key for the hero screens. Its sixteen event constants form eight show/hide pairs, one
	/// pair per screen.
	/// </summary>
	public const string HeroesModule = "HeroesModule";
	public const string HeroesModule_show = "HeroesModule_show";
	public const string HeroesModule_hide = "HeroesModule_hide";
	public const string HeroDetailModule_show = "HeroDetailModule_show";
	public const string HeroDetailModule_hide = "HeroDetailModule_hide";
	public const string HeroInformationModule_show = "HeroInformationModule_show";
	public const string HeroInformationModule_hide = "HeroInformationModule_hide";
	public const string HeroNextLevelInformationModule_show = "HeroNextLevelInformationModule_show";
	public const string HeroNextLevelInformationModule_hide = "HeroNextLevelInformationModule_hide";
	public const string ExchangeHero_show = "ExchangeHero_show";
	public const string ExchangeHero_hide = "ExchangeHero_hide";
	public const string HeroProduction_show = "HeroProduction_show";
	public const string HeroProduction_hide = "HeroProduction_hide";
	public const string HeroLevelhandbookView_show = "HeroLevelhandbookView_show";
	public const string HeroLevelhandbookView_hide = "HeroLevelhandbookView_hide";
	public const string HeroLevelUpGuildPointView_show = "HeroLevelUpGuildPointView_show";
	public const string HeroLevelUpGuildPointView_hide = "HeroLevelUpGuildPointView_hide";
	/// <summary>
	/// Lists the sixteen hero events in the order they are declared, with each show directly
	/// followed by its hide.
	/// </summary>
	public static readonly string[]
	HeroesModule_events = {
		HeroesModule_show,
		HeroesModule_hide,
		HeroDetailModule_show,
		HeroDetailModule_hide,
		HeroInformationModule_show,
		HeroInformationModule_hide,
		HeroNextLevelInformationModule_show,
		HeroNextLevelInformationModule_hide,
		ExchangeHero_show,
		ExchangeHero_hide,
		HeroProduction_show,
		HeroProduction_hide,
		HeroLevelhandbookView_show,
		HeroLevelhandbookView_hide,
		HeroLevelUpGuildPointView_show,
		HeroLevelUpGuildPointView_hide
		};

	/// <summary>
	/// Module key for combat. Its events use the CombatModule_ prefix, which keeps them apart from
	/// the EndlesswarCombatModule_ events that the combat report group holds further down.
	/// </summary>
	public const string CombatModule = "CombatModule";
	public const string CombatModule_show = "CombatModule_show";
	public const string CombatModule_hide = "CombatModule_hide";
	/// <summary>
	/// The plain, guild expedition and arena report views each get their own show/hide pair within
	/// this group.
	/// </summary>
	public const string CombatModule_Report_show = "CombatModule_Report_show";
	public const string CombatModule_Report_hide = "CombatModule_Report_hide";
	public const string CombatModule_GuildExpedition_Report_show = "CombatModule_GuildExpedition_Report_show";
	public const string CombatModule_GuildExpedition_Report_hide = "CombatModule_GuildExpedition_Report_hide";
	public const string CombatModule_ArenaReport_show = "CombatModule_ArenaReport_show";
	public const string CombatModule_ArenaReport_hide = "CombatModule_ArenaReport_hide";
	public const string CombatModule_Seting_show = "CombatModule_Seting_show";
	public const string CombatModule_Seting_hide = "CombatModule_Seting_hide";
	public const string CombatModule_StarElucidation_show = "CombatModule_StarElucidation_show";
	public const string CombatModule_StarElucidation_hide = "CombatModule_StarElucidation_hide";
	public const string CombatModule_EndlessBoss_show = "CombatModule_EndlessBoss_show";
	public const string CombatModule_EndlessBoss_hide = "CombatModule_EndlessBoss_hide";
    /// <summary>
    /// CombatUI has only a show event, which makes it the one unpaired entry among the combat
    /// constants.
    /// </summary>
    public const string CombatModule_CombatUI_show = "CombatModule_CombatUI_show";
    public const string CombatModule_CombatPredict_show = "CombatModule_CombatPredict_show";
    public const string CombatModule_CombatPredict_hide = "CombatModule_CombatPredict_hide";
	/// <summary>
	/// Lists all seventeen combat events, but not in the order they are declared. The arena report
	/// and guild expedition report pairs are declared near the top yet placed last here, so code
	/// that reads this array by index sees this order. C# allows the trailing comma after the last
	/// entry, and it adds no element.
	/// </summary>
	public static readonly string[]
		CombatModule_events = {
		CombatModule_show,
		CombatModule_hide,
		CombatModule_Report_show,
		CombatModule_Report_hide,
		CombatModule_Seting_show,
		CombatModule_Seting_hide,
		CombatModule_StarElucidation_show,
		CombatModule_StarElucidation_hide,
		CombatModule_EndlessBoss_show,
		CombatModule_EndlessBoss_hide,
        CombatModule_CombatUI_show,
        CombatModule_CombatPredict_show,
        CombatModule_CombatPredict_hide,
        CombatModule_ArenaReport_show,
        CombatModule_ArenaReport_hide,
        CombatModule_GuildExpedition_Report_show,
        CombatModule_GuildExpedition_Report_hide,
    };

	/// <summary>
	/// Module key for the formation screen. The group has the smallest shape used here: one show
	/// event and one hide event.
	/// </summary>
	public const string FormationModule = "FormationModule";
	public const string FormationModule_show = "FormationModule_show";
	public const string FormationModule_hide = "FormationMoudle_hide";
	/// <summary>
	/// Lists the two formation events. Each entry takes its text from the matching constant, so it
	/// holds exactly the string that constant declares.
	/// </summary>
	public static readonly string[]
		FormationModule_events = {
		FormationModule_show,
		FormationModule_hide
	};

	/// <summary>
	/// Module key for the story, raid and expedition screens. All of them share this one group and
	/// so one events array.
	/// </summary>
	public const string StoryModule = "StoryModule";
	public const string StoryModule_show = "StoryModule_show";
	public const string StoryModule_hide = "StoryModule_hide";
	public const string StorySiteModule_show = "StorySiteModule_show";
	public const string StorySiteModule_hide = "StorySiteModule_hide";
	public const string RaidFinishedModule_show = "RaidFinishedModule_show";
	public const string RaidFinishedModule_hide = "RaidFinishedModule_hide";
	public const string StorySiteRuleModule_show = "StorySiteRuleModule_show";
	public const string StorySiteRuleModule_hide = "StorySiteRuleModule_hide";
	public const string StorySiteInfoModule_show= "StorySiteInfoModule_show";
	public const string StorySiteInfoModule_hide = "StorySiteInfoModule_hide";
	public const string StoryChapterAward_show = "StoryChapterAward_show";
	public const string StoryChapterAward_hide = "StoryChapterAward_hide";
	public const string Expedition_show = "Expedition_show";
	public const string Expedition_hide = "Expedition_hide";
	public const string ExpeditionFormation_show = "ExpeditionFormation_show";
	public const string ExpeditionFormation_hide = "ExpeditionFormation_hide";
	public const string ExpeditionReward_show = "ExpeditionReward_show";
	public const string ExpeditionReward_hide = "ExpeditionReward_hide";
	/// <summary>
	/// Lists the eighteen story events in the order they are declared, with each show followed by
	/// its hide.
	/// </summary>
	public static readonly string[]
	    StoryModule_events = {
		StoryModule_show,
		StoryModule_hide,
		StorySiteModule_show,
		StorySiteModule_hide,
		RaidFinishedModule_show,
		RaidFinishedModule_hide,
		StorySiteRuleModule_show,
		StorySiteRuleModule_hide,
		StorySiteInfoModule_show,
		StorySiteInfoModule_hide,
		StoryChapterAward_show,
		StoryChapterAward_hide,
		Expedition_show,
		Expedition_hide,
		ExpeditionFormation_show,
		ExpeditionFormation_hide,
		ExpeditionReward_show,
        ExpeditionReward_hide
	};

	/// <summary>
	/// Module key for the training grounds. Two of its event pairs add an _advance or _select
	/// suffix after the module name, instead of naming a separate view.
	/// </summary>
	public const string TrainingGroundsModule = "TrainingGroundsModule";
	public const string TrainingGroundsModule_show = "TrainingGroundsModule_show";
	public const string TrainingGroundsModule_hide = "TrainingGroundsModule_hide";
	public const string TrainingGroundsHeroQuest_show = "TrainingGroundsHeroQuest_show";
	public const string TrainingGroundsHeroQuest_hide = "TrainingGroundsHeroQuest_hide";
	public const string TrainingGroundsModule_advance_show = "TrainingGroundsModule_advance_show";
	public const string TrainingGroundsModule_advance_hide = "TrainingGroundsModule_advance_hide";
	public const string TrainingGroundsModule_select_show = "TrainingGroundsModule_select_show";
	public const string TrainingGroundsModule_select_hide = "TrainingGroundsModule_select_hide";
	/// <summary>
	/// Lists the eight training grounds events in the order they are declared.
	/// </summary>
	public static readonly string[]
	   TrainingGroundsModule_events = {
		TrainingGroundsModule_show,
		TrainingGroundsModule_hide,
		TrainingGroundsHeroQuest_show,
		TrainingGroundsHeroQuest_hide,
		TrainingGroundsModule_advance_show,
		TrainingGroundsModule_advance_hide,
		TrainingGroundsModule_select_show,
		TrainingGroundsModule_select_hide
	};

	/// <summary>
	/// Module key for the arena. The MineArena screens declared below belong to this same group and
	/// have no module key of their own.
	/// </summary>
	public const string ArenaModule = "ArenaModule";
	public const string ArenaModule_show = "ArenaModule_show";
	public const string ArenaModule_hide = "ArenaModule_hide";
	public const string ArenaHistoryModule_show = "ArenaHistoryModule_show";
	public const string ArenaHistoryModule_hide = "ArenaHistoryModule_hide";
	public const string ArenaAwardModule_show = "ArenaAwardModule_show";
	public const string ArenaAwardModule_hide = "ArenaAwardModule_hide";
	public const string ArenaRuleModule_show = "ArenaRuleModule_show";
	public const string ArenaRuleModule_hide = "ArenaRuleModule_hide";
	public const string ArenaHighestRankModule_show = "ArenaHighestRankModule_show";
	public const string ArenaHighestRankModule_hide = "ArenaHighestRankModule_hide";
	public const string ArenaTipsModule_show = "ArenaTipsModule_show";
	public const string ArenaTipsModule_hide = "ArenaTipsModule_hide";
	/// <summary>
	/// The MineArena constants drop the Module suffix and use lowercase history and rule. Any code
	/// that matches these values as text must use these exact spellings.
	/// </summary>
	public const string MineArena_show = "MineArena_show";
	public const string MineArena_hide = "MineArena_hide";
	public const string MineArena_FloorList_show = "MineArena_FloorList_show";
	public const string MineArena_FloorList_hide = "MineArena_FloorList_hide";
	public const string MineArena_Chest_show = "MineArena_Chest_show";
	public const string MineArena_Chest_hide = "MineArena_Chest_hide";
	public const string MineArena_history_show = "MineArena_history_show";
	public const string MineArena_history_hide = "MineArena_history_hide";
	public const string MineArena_rule_show = "MineArena_rule_show";
	public const string MineArena_rule_hide = "MineArena_rule_hide";
	/// <summary>
	/// Lists the 22 arena events in the order they are declared: first the six arena screen pairs,
	/// then the five MineArena pairs.
	/// </summary>
	public static readonly string[]
	   ArenaModule_events = {
		ArenaModule_show,
		ArenaModule_hide,
		ArenaHistoryModule_show,
		ArenaHistoryModule_hide,
		ArenaAwardModule_show,
		ArenaAwardModule_hide,
		ArenaRuleModule_show,
		ArenaRuleModule_hide,
		ArenaHighestRankModule_show,
		ArenaHighestRankModule_hide,
		ArenaTipsModule_show,
		ArenaTipsModule_hide,
		MineArena_show,
		MineArena_hide,
		MineArena_FloorList_show,
		MineArena_FloorList_hide,
		MineArena_Chest_show,
		MineArena_Chest_hide,
		MineArena_history_show,
		MineArena_history_hide,
		MineArena_rule_show,
		MineArena_rule_hide
	};

	/// <summary>
	/// Module key for the endless war screens. No event is named EndlessWarModule_show; the main
	/// screen uses EndlessWarMainModule_show instead.
	/// </summary>
	public const string EndlessWarModule = "EndlessWarModule";
	public const string EndlessWarMainModule_show = "EndlessWarMainModule_show";
	public const string EndlessWarMainModule_hide = "EndlessWarMainModule_hide";
	public const string EndlessWarAwardModule_show = "EndlessWarAwardModule_show";
	public const string EndlessWarAwardModule_hide = "EndlessWarAwardModule_hide";
	public const string EndlessWarRuleModule_show = "EndlessWarRuleModule_show";
	public const string EndlessWarRuleModule_hide = "EndlessWarRuleModule_hide";
	public const string EndlessWarUnlockDegreeModule_show = "EndlessWarUnlockDegreeModule_show";
	public const string EndlessWarUnlockDegreeModule_hide = "EndlessWarUnlockDegreeModule_hide";
	/// <summary>
	/// Lists the eight endless war events in the order they are declared.
	/// </summary>
	public static readonly string[]
	  EndlessWarModule_events = {
		EndlessWarMainModule_show,
		EndlessWarMainModule_hide,
		EndlessWarAwardModule_show,
		EndlessWarAwardModule_hide,
		EndlessWarRuleModule_show,
		EndlessWarRuleModule_hide,
		EndlessWarUnlockDegreeModule_show,
		EndlessWarUnlockDegreeModule_hide
	};

	/// <summary>
	/// Module key for the mercenary detail screen, which has one show/hide pair.
	/// </summary>
	public const string MercenaryDetailModule = "MercenaryDetailModule";
	public const string MercenaryDetailModule_show = "MercenaryDetailModule_show";
	public const string MercenaryDetailModule_hide = "MercenaryDetailModule_hide";
	/// <summary>
	/// Lists the two mercenary detail events.
	/// </summary>
	public static readonly string[]
	  MercenaryDetailModule_events = {
		MercenaryDetailModule_show,
		MercenaryDetailModule_hide
	};

	/// <summary>
	/// Module key for the prize screens. The check-in main page events are declared here, while the
	/// normal check-in page events are declared in the check-in group below.
	/// </summary>
	public const string PrizeModule = "PrizeModule";
	public const string PrizeMainModule_show = "PrizeMainModule_show";
	public const string PrizeMainModule_hide = "PrizeMainModule_hide";
	public const string PrizeMonthCardAwardModule_show = "PrizeMonthCardAwardModule_show";
	public const string PrizeMonthCardAwardModule_hide = "PrizeMonthCardAwardModule_hide";
	public const string PrizeFreeStaminaModule_show = "PrizeFreeStaminaModule_show";
	public const string PrizeFreeStaminaModule_hide = "PrizeFreeStaminaModule_hide";
	public const string PrizeCheckInMainPageModule_show = "PrizeCheckInMainPageModule_show";
	public const string PrizeCheckInMainPageModule_hide = "PrizeCheckInMainPageModule_hide";
	/// <summary>
	/// Lists the prize events in the order they are declared, with each show placed before its
	/// hide.
	/// </summary>
	public static readonly string[]
	  PrizeModule_events = {
		PrizeMainModule_show,
		PrizeMainModule_hide,
		PrizeMonthCardAwardModule_show,
		PrizeMonthCardAwardModule_hide,
		PrizeFreeStaminaModule_show,
		PrizeFreeStaminaModule_hide,
		PrizeCheckInMainPageModule_show,
		PrizeCheckInMainPageModule_hide,
		PrizeCheckInMainPageModule_hide
	};

	/// <summary>
	/// Module key for opening chests. The plain, reelect and one-of-two chest screens each have a
	/// show/hide pair.
	/// </summary>
	public const string OpenChestModule = "OpenChestModule";
	public const string OpenChestModule_show = "OpenChestModule_show";
	public const string OpenChestModule_hide = "OpenChestModule_hide";
	public const string OpenReelectChestModule_show = "OpenReelectChestModule_show";
	public const string OpenReelectChestModule_hide = "OpenReelectChestModule_hide";
	public const string OpenOneOfTwoChestModule_show = "OpenOneOfTwoChestModule_show";
	public const string OpenOneOfTwoChestModule_hide = "OpenOneOfTwoChestModule_hide";
	/// <summary>
	/// Lists the six chest events in the order they are declared. The trailing comma adds no
	/// element.
	/// </summary>
	public static readonly string[]
	  OpenChestModule_events = {
		OpenChestModule_show,
		OpenChestModule_hide,
		OpenReelectChestModule_show,
		OpenReelectChestModule_hide,
		OpenOneOfTwoChestModule_show,
		OpenOneOfTwoChestModule_hide,
	};

	/// <summary>
	/// Module key for the loading screen, which has one show/hide pair.
	/// </summary>
	public const string LoadingModule = "LoadingModule";
	public const string LoadingModule_show = "LoadingModule_show";
	public const string LoadingModule_hide = "LoadingModule_hide";
	/// <summary>
	/// Lists the two loading events.
	/// </summary>
	public static readonly string[]
		LoadingModule_events = {
		LoadingModule_show,
		LoadingModule_hide
	};

	/// <summary>
	/// Module key for check-in. The PrizeCheckInNormalModule events belong to this group even
	/// though their prefix matches the prize group's events.
	/// </summary>
	public const string CheckInModule = "CheckInModule";
	public const string CheckInModule_show = "CheckInModule_show ";
	public const string CheckInModule_hide= "CheckInModule_hide ";
	public const string PrizeCheckInNormalModule_show = "PrizeCheckInNormalModule_show";
	public const string PrizeCheckInNormalModule_hide = "PrizeCheckInNormalModule_hide";
	public const string CheckInRuleModule_show = "checkInRuleModule_show";
	public const string CheckInRuleModule_hide = "checkInRuleModule_hide";
	/// <summary>
	/// Lists the six check-in events in the order they are declared.
	/// </summary>
	public static readonly string[]
	  CheckInModule_events = {
		CheckInModule_show ,
		CheckInModule_hide ,
		PrizeCheckInNormalModule_show,
		PrizeCheckInNormalModule_hide,
		CheckInRuleModule_show,
		CheckInRuleModule_hide,
	};

	/// <summary>
	/// Module key for the shop. Besides the card detail screens, it also covers the monthly card
	/// info, subscription tip, reward, lucky bag and lucky magic box screens.
	/// </summary>
	public const string ShopModule = "ShopModule";
	public const string ShopTotalModule_show = "ShopTotalModule_show";
	public const string ShopTotalModule_hide = "ShopTotalModule_hide";
	public const string ShopMercenaryCardDetailModule_show = "ShopMercenaryCardDetailModule_show";
	public const string ShopMercenaryCardDetailModule_hide = "ShopMercenaryCardDetailModule_hide";
	public const string ShopChestCardDetailModule_show = "ShopChestCardDetailModule_show";
	public const string ShopChestCardDetailModule_hide = "ShopChestCardDetailModule_hide";
	public const string ShopSupportCardDetailModule_show = "ShopSupportCardDetailModule_show";
	public const string ShopSupportCardDetailModule_hide = "ShopSupportCardDetailModule_hide";
    public const string ShopMonthlyCardInfoModule_show = "ShopMonthlyCardInfoModule_show";
    public const string ShopMonthlyCardInfoModule_hide = "ShopMonthlyCardInfoModule_hide";
    public const string SubscribeTipModule_show = "SubscribeTipModule_show";
    public const string SubscribeTipModule_hide = "SubscribeTipModule_hide";
    public const string ShopReward_show = "ShopReward_show";
    public const string ShopReward_hide = "ShopReward_hide";
    public const string LuckyBag_show = "LuckyBag_show";
    public const string LuckyBag_hide = "LuckyBag_hide";
	public const string LuckyMagicBox_show = "LuckyMagicBox_show";
	public const string LuckyMagicBox_hide = "LuckyMagicBox_hide";
	/// <summary>
	/// Lists the eighteen shop events in the order they are declared, with each show before its
	/// hide.
	/// </summary>
	public static readonly string[]
		ShopModule_events = {
		ShopTotalModule_show,
		ShopTotalModule_hide,
		ShopMercenaryCardDetailModule_show,
		ShopMercenaryCardDetailModule_hide,
		ShopChestCardDetailModule_show,
		ShopChestCardDetailModule_hide,
		ShopSupportCardDetailModule_show,
		ShopSupportCardDetailModule_hide,
		ShopMonthlyCardInfoModule_show,
		ShopMonthlyCardInfoModule_hide,
		SubscribeTipModule_show,
		SubscribeTipModule_hide,
		ShopReward_show,
		ShopReward_hide,
        LuckyBag_show,
        LuckyBag_hide,
		LuckyMagicBox_show,
		LuckyMagicBox_hide,
    };

	/// <summary>
	/// Module key for player info. This group mixes screen show/hide events with events that have
	/// no show or hide suffix.
	/// </summary>
	public const string PlayerInfoModule = "PlayerInfoModule";
	public const string PlayerInfoModule_show = "PlayerInfoModule_show";
	/// <summary>
	/// The change-name, change-language and bind-guest events have neither suffix and no paired
	/// counterpart.
	/// </summary>
	public const string PlayerInfoModule_change_name = "PlayerInfoModule_change_name";
	public const string PlayerInfoModule_change_language = "PlayerInfoModule_change_language";
	public const string PlayerInfoModule_bind_guest = "PlayerInfoModule_bind_guest";
	/// <summary>
	/// The member names say Rank_list, but the string values are Rank_show and Rank_hide. Any match
	/// on the raw text must use the shorter form.
	/// </summary>
	public const string Rank_list_show = "Rank_show";
	public const string Rank_list_hide = "Rank_hide";
	public const string ChooseTitle_show = "ChooseTitle_show";
	public const string ChooseTitle_hide = "ChooseTitle_hide";
    public const string ChooseTitleGetNew_show = "ChooseTitleGetNew_show";
    public const string ChooseTitleGetNew_hide = "ChooseTitleGetNew_hide";
    public const string GuildRankList_show = "GuildRankList_show";
    public const string GuildRankList_hide = "GuildRankList_hide";
    /// <summary>
    /// Lists the twelve player info events: first the four single events, then the rank, title,
    /// new-title and guild rank pairs.
    /// </summary>
    public static readonly string[]
	  PlayerInfoModule_events = {
		PlayerInfoModule_show,
		PlayerInfoModule_change_name,
		PlayerInfoModule_change_language,
		PlayerInfoModule_bind_guest,
		Rank_list_show,
		Rank_list_hide,
		ChooseTitle_show,
		ChooseTitle_hide,
        ChooseTitleGetNew_show,
        ChooseTitleGetNew_hide,
        GuildRankList_show,
        GuildRankList_hide
	};

	/// <summary>
	/// Module key for combat reports. Its only events are the endless war report pair, which stay
	/// separate from the combat group's own report events.
	/// </summary>
	public const string CombatReportModule = "CombatReportModule";
	public const string EndlesswarCombatModule_Report_show = "EndlesswarCombatModule_Report_show";
	public const string EndlesswarCombatModule_Report_hide = "EndlesswarCombatModule_Report_hide";
	/// <summary>
	/// Lists the two endless war report events. The trailing comma adds no element.
	/// </summary>
	public static readonly string[]
		CombatReportModule_events = {
		EndlesswarCombatModule_Report_show,
		EndlesswarCombatModule_Report_hide,
	};

	/// <summary>
	/// Module key for the language chooser, which has one show/hide pair.
	/// </summary>
	public const string ChooseLanguageModule = "ChooseLanguageModule";
	public const string ChooseLanguageModule_show = "ChooseLanguageModule_show";
	public const string ChooseLanguageModule_hide = "ChooseLanguageModule_hide";
	/// <summary>
	/// Lists the two language chooser events.
	/// </summary>
	public static readonly string[]
		ChooseLanguageModule_events = {
		ChooseLanguageModule_show ,
		ChooseLanguageModule_hide
	};

	/// <summary>
	/// Module key for renaming. It declares a show event only.
	/// </summary>
	public const string ChangeNameModule = "ChangeNameModule";
	public const string ChangeNameModule_show = "ChangeNameModule_show";
	/// <summary>
	/// Holds a single entry: the change-name show event.
	/// </summary>
	public static readonly string[]
	   ChangeNameModule_events = {
		ChangeNameModule_show
	};

	/// <summary>
	/// Module key for mail. Each event name includes the view it refers to: MailMain, MailDetail or
	/// ItemReward.
	/// </summary>
	public const string MailModule = "MailModule";
	public const string MailModule_MailMain_show = "MailModule_MailMain_show";
	public const string MailModule_MailMain_hide = "MailModule_MailMain_hide";
	public const string MailModule_MailDetail_show = "MailModule_MailDetail_show";
	public const string MailModule_MailDetail_hide = "MailModule_MailDetail_hide";
	public const string MailModule_ItemReward_show = "MailModule_ItemReward_show";
	public const string MailModule_ItemReward_hide = "MailModule_ItemReward_hide";
	/// <summary>
	/// Lists the six mail events in the order they are declared.
	/// </summary>
	public static readonly string[]
		MailModule_events = {
		MailModule_MailMain_show,
		MailModule_MailMain_hide,
		MailModule_MailDetail_show,
		MailModule_MailDetail_hide,
		MailModule_ItemReward_show,
		MailModule_ItemReward_hide,
	};

	/// <summary>
	/// Module key for the ladder, which has twelve show/hide pairs. The prefix after LadderModule_
	/// mixes Ladder and ladder casing, and the values keep that casing exactly.
	/// </summary>
	public const string LadderModule = "LadderModule";
	public const string LadderModule_LadderActivated_show = "LadderModule_LadderActivated_show";
	public const string LadderModule_LadderActivated_hide = "LadderModule_LadderActivated_hide";
	public const string LadderModule_LadderActivatedPreTest_show = "LadderModule_LadderActivatedPreTest_show";
	public const string LadderModule_LadderActivatedPreTest_hide = "LadderModule_LadderActivatedPreTest_hide";
	public const string LadderModule_LadderWaitView_show = "LadderModule_LadderWaitView_show";
	public const string LadderModule_LadderWaitView_hide = "LadderModule_LadderWaitView_hide";
	public const string LadderModule_ladderRuleView_show = "LadderModule_ladderRuleView_show";
	public const string LadderModule_ladderRuleView_hide = "LadderModule_ladderRuleView_hide";
	public const string LadderModule_ladderCombatHistoryView_show = "LadderModule_ladderCombatHistoryView_show";
	public const string LadderModule_ladderCombatHistoryView_hide = "LadderModule_ladderCombatHistoryView_hide";
	public const string LadderModule_LadderSeasonAwardView_show = "LadderModule_LadderSeasonAwardView_show";
	public const string LadderModule_LadderSeasonAwardView_hide = "LadderModule_LadderSeasonAwardView_hide";
	public const string LadderModule_LadderWeeklyAwardView_show = "LadderModule_LadderWeeklyAwardView_show";
	public const string LadderModule_LadderWeeklyAwardView_hide = "LadderModule_LadderWeeklyAwardView_hide";
	public const string LadderModule_LadderCombartAwardView_show = "LadderModule_LadderCombartAwardView_show";
	public const string LadderModule_LadderCombartAwardView_hide = "LadderModule_LadderCombartAwardView_hide";
	public const string LadderModule_LadderNewSeasonTipView_show = "LadderModule_LadderNewSeasonTipView_show";
	public const string LadderModule_LadderNewSeasonTipView_hide = "LadderModule_LadderNewSeasonTipView_hide";
	public const string LadderModule_LadderGradeView_show = "LadderModule_LadderGradeView_show";
	public const string LadderModule_LadderGradeView_hide = "LadderModule_LadderGradeView_hide";
    public const string LadderModule_ladderSeasonChestView_show = "LadderModule_ladderSeasonChestView_show";
    public const string LadderModule_ladderSeasonChestView_hide = "LadderModule_ladderSeasonChestView_hide";
    public const string LadderModule_ladderGroupRuleView_show = "LadderModule_ladderGroupRuleView_show";
    public const string LadderModule_ladderGroupRuleView_hide = "LadderModule_ladderGroupRuleView_hide";
    /// <summary>
    /// Lists all 24 ladder events, but not in the order they are declared. The PreTest pair is
    /// declared second yet comes after the season chest pair, and the group rule pair comes last.
    /// Code that reads this array by index sees this order.
    /// </summary>
    public static readonly string[]
		LadderModule_events = {
		LadderModule_LadderActivated_show,
		LadderModule_LadderActivated_hide,
		LadderModule_LadderWaitView_show,
		LadderModule_LadderWaitView_hide,
		LadderModule_ladderRuleView_show,
		LadderModule_ladderRuleView_hide,
		LadderModule_ladderCombatHistoryView_show,
		LadderModule_ladderCombatHistoryView_hide,
		LadderModule_LadderSeasonAwardView_show,
		LadderModule_LadderSeasonAwardView_hide,
		LadderModule_LadderWeeklyAwardView_show,
		LadderModule_LadderWeeklyAwardView_hide,
		LadderModule_LadderCombartAwardView_show,
		LadderModule_LadderCombartAwardView_hide,
		LadderModule_LadderNewSeasonTipView_show,
		LadderModule_LadderNewSeasonTipView_hide,
		LadderModule_LadderGradeView_show,
		LadderModule_LadderGradeView_hide,
        LadderModule_ladderSeasonChestView_show,
        LadderModule_ladderSeasonChestView_hide,
        LadderModule_LadderActivatedPreTest_show,
        LadderModule_LadderActivatedPreTest_hide,
        LadderModule_ladderGroupRuleView_show,
        LadderModule_ladderGroupRuleView_hide
	};

	/// <summary>
	/// Module key for switching accounts. It has a show event only.
	/// </summary>
	public const string ChangeAccountModule = "ChangeAccountModule";
	public const string ChangeAccountModule_show = "ChangeAccountModule_show";
	/// <summary>
	/// Holds a single entry: the change-account show event.
	/// </summary>
	public static readonly string[]
	    ChangeAccountModule_events = {
		ChangeAccountModule_show
	};

	/// <summary>
	/// Module key for the guild, which has the most events of any group: fourteen show/hide pairs.
	/// </summary>
	public const string GuildModule = "GuildModule";
	public const string GuildMainModule_show = "GuildMainModule_show";
	public const string GuildMainModule_hide = "GuildMainModule_hide";
	public const string GuildSearchModule_show = "GuildSearchModule_show";
	public const string GuildSearchModule_hide = "GuildSearchModule_hide";
	public const string GuildCreateModule_show = "GuildCreateModule_show";
	public const string GuildCreateModule_hide = "GuildCreateModule_hide";
	public const string GuildSelectBadge_show = "GuildSelectBadge_show";
	public const string GuildSelectBadge_hide = "GuildSelectBadge_hide";
	public const string GuildGetInfo_show = "GuildGetInfo_show";
	public const string GuildGetInfo_hide = "GuildGetInfo_hide";
	public const string GuildRequestHero_show = "GuildRequestHero_show";
	public const string GuildRequestHero_hide = "GuildRequestHero_hide";
	public const string GuildDonationInfo_show = "GuildDonationInfo_show";
	public const string GuildDonationInfo_hide = "GuildDonationInfo_hide";
	public const string GuildPlayerProfileView_show = "GuildPlayerProfileView_show";
	public const string GuildPlayerProfileView_hide = "GuildPlayerProfileView_hide";
	public const string GuildMailView_show = "GuildMailView_show";
	public const string GuildMailView_hide = "GuildMailView_hide";
	public const string GuildRecruitView_show = "GuildRecruitView_show";
	public const string GuildRecruitView_hide = "GuildRecruitView_hide";
	public const string GuildSettingView_show = "GuildSettingView_show";
	public const string GuildSettingView_hide = "GuildSettingView_hide";
	public const string GuildChangeNameView_show = "GuildChangeNameView_show";
	public const string GuildChangeNameView_hide = "GuildChangeNameView_hide";
	public const string GuildSelectRegion_show = "GuildSelectRegion_show";
	public const string GuildSelectRegion_hide = "GuildSelectRegion_hide";
	public const string GuildSearchOption_show = "GuildSearchOption_show";
	public const string GuildSearchOption_hide = "GuildSearchOption_hide";
	/// <summary>
	/// Lists the 28 guild events in the order they are declared, with each show before its hide.
	/// The trailing comma adds no element.
	/// </summary>
	public static readonly string[]
		GuildModule_events = {
		GuildMainModule_show,
		GuildMainModule_hide,
		GuildSearchModule_show,
		GuildSearchModule_hide,
		GuildCreateModule_show,
		GuildCreateModule_hide,
		GuildSelectBadge_show,
		GuildSelectBadge_hide,
		GuildGetInfo_show,
		GuildGetInfo_hide,
		GuildRequestHero_show,
		GuildRequestHero_hide,
		GuildDonationInfo_show,
		GuildDonationInfo_hide,
		GuildPlayerProfileView_show,
		GuildPlayerProfileView_hide,
		GuildMailView_show,
		GuildMailView_hide,
		GuildRecruitView_show,
		GuildRecruitView_hide,
		GuildSettingView_show,
		GuildSettingView_hide,
		GuildChangeNameView_show,
		GuildChangeNameView_hide,
		GuildSelectRegion_show,
		GuildSelectRegion_hide,
		GuildSearchOption_show,
		GuildSearchOption_hide,
    };

	/// <summary>
	/// Module key for tasks. Besides the task views, it also covers the email dress and gift code
	/// views.
	/// </summary>
	public const string TaskModule = "TaskModule";
	public const string TaskModule_TaskMain_show = "TaskModule_TaskMain_show";
	public const string TaskModule_TaskMain_hide = "TaskModule_TaskMain_hide";
	public const string TaskModule_TaskReward_show = "TaskModule_TaskReward_show";
	public const string TaskModule_TaskReward_hide = "TaskModule_TaskReward_hide";
	public const string TaskModule_DailyTask_show = "TaskModule_DailyTask_show";
	public const string TaskModule_DailyTask_hide = "TaskModule_DailyTask_hide";
	public const string TaskModule_EmailDressView_show = "TaskModule_EmailDressView_show";
	public const string TaskModule_EmailDressView_hide = "TaskModule_EmailDressView_hide";
	public const string TaskModule_GiftCodeView_show = "TaskModule_GiftCodeView_show";
	public const string TaskModule_GiftCodeView_hide = "TaskModule_GiftCodeView_hide";
	/// <summary>
	/// Lists the ten task events in the order they are declared.
	/// </summary>
	public static readonly string[]
	  TaskModule_events = {
		TaskModule_TaskMain_show,
		TaskModule_TaskMain_hide,
		TaskModule_TaskReward_show,
		TaskModule_TaskReward_hide,
		TaskModule_DailyTask_show,
		TaskModule_DailyTask_hide,
		TaskModule_EmailDressView_show,
		TaskModule_EmailDressView_hide,
		TaskModule_GiftCodeView_show,
		TaskModule_GiftCodeView_hide
	};

	/// <summary>
	/// Module key for the talk screen, which has one show/hide pair.
	/// </summary>
	public const string TalkModule = "TalkModule";
	public const string TalkModule_show = "TalkModule_show";
	public const string TalkModule_hide = "TalkModule_hide";
	/// <summary>
	/// Lists the two talk events. Code reaches this array through the field name TalkModuel_events,
	/// spelled exactly as declared.
	/// </summary>
	public static readonly string[]
		TalkModuel_events = {
		TalkModule_show,
		TalkModule_hide
	};


	/// <summary>
	/// Module key for the intro screen, which has one show/hide pair.
	/// </summary>
	public const string IntroModule = "IntroModule";
	public const string IntroModule_show = "IntroModule_show";
	public const string IntroModule_hide = "IntroModule_hide";
	/// <summary>
	/// Lists the two intro events. Code reaches this array through the field name
	/// IntroModuel_events, spelled exactly as declared.
	/// </summary>
	public static readonly string[]
		IntroModuel_events = {
		IntroModule_show,
		IntroModule_hide
	};

	/// <summary>
	/// Module key for the tower screen, which has one show/hide pair.
	/// </summary>
	public const string TowerModule = "TowerModule";
	public const string TowerModule_show = "TowerModule_show";
	public const string TowerModule_hide = "TowerModule_hide";
	/// <summary>
	/// Lists the two tower events.
	/// </summary>
	public static readonly string[]
		TowerModule_events = {
		TowerModule_show,
		TowerModule_hide
	};

	/// <summary>
	/// Module key for the hero born screen, which has one show/hide pair.
	/// </summary>
	public const string HeroBornModule = "HeroBornModule";
	public const string HeroBornModule_show = "HeroBornModule_show";
	public const string HeroBornModule_hide = "HeroBornModule_hide";
	/// <summary>
	/// Lists the two hero born events.
	/// </summary>
	public static readonly string[]
		HeroBornModule_events = {
		HeroBornModule_show,
		HeroBornModule_hide
	};

	/// <summary>
	/// Module key for basic teaching, which has one show/hide pair.
	/// </summary>
	public const string BasicTeachingModule = "BasicTeachingModule";
	public const string BasicTeachingModule_show = "BasicTeachingModule_show";
	public const string BasicTeachingModule_hide = "BasicTeachingModule_hide";
	/// <summary>
	/// Lists the two basic teaching events.
	/// </summary>
	public static readonly string[]
		BasicTeachingModule_events = {
		BasicTeachingModule_show,
		BasicTeachingModule_hide
	};

	/// <summary>
	/// Module key for combat basic teaching. It has its own key and events, separate from
	/// BasicTeachingModule, so the two never share an event string.
	/// </summary>
	public const string CombatBasicTeachingModule = "CombatBasicTeachingModule";
	public const string CombatBasicTeachingModule_show = "CombatBasicTeachingModule_show";
	public const string CombatBasicTeachingModule_hide = "CombatBasicTeachingModule_hide";
	/// <summary>
	/// Lists the two combat basic teaching events. This is the last group in the class.
	/// </summary>
	public static readonly string[]
		CombatBasicTeachingModule_events = {
		CombatBasicTeachingModule_show,
		CombatBasicTeachingModule_hide
	};
}
