/*
 * Defines every build channel the game knows and hands one of them out through Channel. Each
 * channel is a private property whose getter fills a GameChannel from the shared constants above
 * it and the enums at the bottom. Every read builds new objects, so nothing is shared between
 * reads. Channel is the only public member that returns a GameChannel. On its first read it takes
 * delphiGLBa01 and may repoint that channel's four server fields at a base read from the
 * GAME_SERVER_URL environment variable. It keeps that instance in _channel, so later reads get the
 * same object and see any change a caller makes to it.
 */
using UnityEngine;

/// <summary>
/// The class is static and is never instantiated. Its only mutable state is the static field
/// _channel, which the Channel getter sets. Everything else is a compile-time constant, a readonly
/// flag or a getter that builds a new object on each read. The channel getters are private, so
/// choosing a different channel means editing the property named inside Channel; nothing outside
/// can select one.
/// </summary>
public static class GameConfig
{
	/// <summary>
	/// This flag is static readonly rather than const, so it is read at run time and is not folded
	/// into callers at compile time. Code that branches on it still compiles both branches, and
	/// changing the value needs only this class rebuilt.
	/// </summary>
	public static readonly bool DEBUG = false;

	/// <summary>
	/// As a const, this value is copied into every assembly that references it at compile time.
	/// Changing it therefore means rebuilding those callers too, not just this class.
	/// </summary>
	public const int GAME_ID=8;
	/// <summary>
	/// Every channel name below begins with this string, but none is derived from it. The names are
	/// written out as literals, so renaming this constant leaves all of them unchanged.
	/// </summary>
	public const string GAME_NAME = "delphi";

    /// <summary>
    /// Stored in gameCenterCode by delphiGLBi01, delphiTESTtestflight, delphiTESTnewloginIos,
    /// delphitestios, delphitestios03 and delphiTEST02. The Mac channels and delphiREVIEWi01 use
    /// Apple payment but leave gameCenterCode unassigned.
    /// </summary>
    public const string GAME_CENTER_IOS = "ios";

    /// <summary>
    /// Used as gameCenterCode well beyond the channels that pay through Google. delphiGLBam01
    /// (Amazon), delphiGLBss01 (Samsung), delphiCNa01 and delphiTAPTAPa01 (Alipay), delphiGLBf01
    /// (Facebook), delphiGOOGLEINSTANTPLAY and delphiTEST all carry it. delphiTESTnewlogin, a
    /// Google-payment channel, does not set a game center code at all.
    /// </summary>
    public const string GAME_CENTER_GOOGLE = "google";

    /// <summary>
    /// The payment method string used by the internal test channels. It is paired with the
    /// delphitest3 gateway in every channel that lists it except delphiTESTa01, whose gateway
    /// string is different.
    /// </summary>
    public const string PAYMENT_METHOD_TEST = "testMobile";
    /// <summary>
    /// Listed by delphitesthoolai03 and by delphiHOOLAIa01 to a03. Each of these also sets
    /// Source.BRALEZA and Payment.BRALEZA, so the string, source and payment agree in all four.
    /// </summary>
    public const string PAYMENT_METHOD_BRALEZA = "braleza";
    public const string PAYMENT_METHOD_BRALEZA_TEST = "braleza";

    /// <summary>
    /// The paymentMethods strings and the payment enum are set separately in each channel; neither
    /// is derived from the other. delphiGOOGLEINSTANTPLAY lists this method while its payment is
    /// Payment.UNIC, and the Google channels pair it with Payment.GOOGLE.
    /// </summary>
    public const string PAYMENT_METHOD_GOOGLE_PLAY = "googleplayMobile";
    /// <summary>
    /// Listed by delphiteststeam01, delphiGLBs01, delphiGLBs02 and delphiTESTnewloginSteam. Each of
    /// them also sets Source.STEAM and Payment.STEAM.
    /// </summary>
    public const string PAYMENT_METHOD_STEAM = "steam";
    /// <summary>
    /// Listed by the iOS channels, which use Payment.APPLE. Most of them also use Source.APPLE;
    /// delphiREVIEWi01 uses Source.UNIC.
    /// </summary>
    public const string PAYMENT_METHOD_APPLE_IOS = "appleIos";
    /// <summary>
    /// The Mac channels also use Source.APPLE and Payment.APPLE, so this string is the only field
    /// that marks a channel as a Mac build rather than an iOS one.
    /// </summary>
    public const string PAYMENT_METHOD_APPLE_MAC = "appleMac";
    /// <summary>
    /// Listed with Payment.ALIPAY by delphitestalipay03, delphiREVIEWa01, delphiCNa01 and
    /// delphiTAPTAPa01, and with Payment.FACEBOOK by delphitestfacebook and delphiGLBf01.
    /// </summary>
    public const string PAYMENT_METHOD_ALIPAY = "alipay";

    /// <summary>
    /// Paired with Payment.UWP and Source.XBOXLIVE in delphitestmicrosoft03 and delphiGLBw01.
    /// </summary>
    public const string PAYMENT_METHOD_UWP = "microsoftMobile";
    /// <summary>
    /// Listed by delphitestamazon03, which keeps Source.UNIC, and by delphiGLBam01, which uses
    /// Source.UNIC_AMAZON. Both set Payment.AMAZON.
    /// </summary>
    public const string PAYMENT_METHOD_AMAZON = "amazon";
	/// <summary>
	/// Listed by delphitestsamsung03, delphitestsamsung and delphiGLBss01. All three use
	/// Payment.SAMSUNG with Source.UNIC.
	/// </summary>
	public const string PAYMENT_METHOD_SAMSUNG = "samsung";

    /// <summary>
    /// The development endpoints are plain http. They are private, so other code reaches them only
    /// through a channel's fields. Each channel that takes one development address takes all four,
    /// and the same holds for the production set, so a channel never mixes the two sets.
    /// </summary>
    private const string DEVELOPMENT_USER_SERVER = "http://user.dev.game.example";
    private const string DEVELOPMENT_MAIN_SERVER = "http://main.dev.game.example";
    private const string DEVELOPMENT_RESOURCE_SERVER = "http://resource.dev.game.example";
    private const string DEVELOPMENT_ANNOUNCE_SERVER = "http://announce.dev.game.example";

    /// <summary>
    /// The production user and main endpoints use https, while the announce and resource endpoints
    /// use http. When GAME_SERVER_URL is set, Channel replaces all four with one base, and the
    /// scheme then comes from that variable alone.
    /// </summary>
    private const string PRODUCTION_USER_SERVER = "https://user.prod.game.example";
    private const string PRODUCTION_MAIN_SERVER = "https://main.prod.game.example";
    private const string PRODUCTION_RESOURCE_SERVER = "http://resourcecdn.prod.game.example";
    private const string PRODUCTION_ANNOUNCE_SERVER = "http://announce.prod.game.example";

    /// <summary>
    /// Null until the Channel getter first runs; after that it holds the instance every later read
    /// returns. Nothing in this class sets it back to null, so the chosen channel and any server
    /// override last for the life of the process. Fields a caller assigns on the returned object
    /// stay visible to all later readers.
    /// </summary>
    private static GameChannel _channel;

    /*
	 * 测试服
	 */
    private static GameChannel delphiseatest
    {
        // An internal test channel on the development servers with the test payment method and
        // Unity ads. Among the development channels it is one of the few with privacyUrl and
        // userTermUrl, and it sets closeHelpshiftNotification. It leaves fullPackage,
        // fullLanguages, prefixGameId and helpShiftWebUrl unassigned, so they keep whatever
        // GameChannel itself starts them at.
        get
        {
            // Each read builds a new GameChannel with new paymentMethods and activityConfig
            // arrays, so two reads never share state. Every channel getter in this class follows
            // this same pattern, so changing the result of one read never affects another.
            return new GameChannel()
            {
                name = "delphiseatest",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, -1, 4 },
                closeHelpshiftNotification = true,
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服,Steam直装1
	 */
    private static GameChannel delphiteststeam01
    {
        // A Steam test build: the source, payment and payment method all name Steam, the gateway
        // is the test Steam one and the servers are development. Unlike the UNIC test channels it
        // sets ad to Ad.NULL and showBind to false, and it adds helpShiftWebUrl.
        get
        {
            return new GameChannel()
            {
                name = "delphiteststeam01",
                source = Source.STEAM,
                payment = Payment.STEAM,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitestSteam",
                paymentMethods = new string[] { PAYMENT_METHOD_STEAM },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                showRecordingBt = false,
                guideScoreWebUrl = "http://store.steampowered.com/recommended/recommendgame/STEAM_APP_ID",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = false,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 官服,Steam直装1
	 */
    private static GameChannel delphiGLBs01
    {
        // A production Steam build. It matches delphiteststeam01 except for the production servers
        // and gateway, isDeltaDNALive set to true and prefixGameId set to "a". Its version is
        // 0.0.1.
        get
        {
            return new GameChannel()
            {
                name = "delphiGLBs01",
                source = Source.STEAM,
                payment = Payment.STEAM,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiSteam",
                paymentMethods = new string[] { PAYMENT_METHOD_STEAM },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                showRecordingBt = false,
                guideScoreWebUrl = "http://store.steampowered.com/recommended/recommendgame/STEAM_APP_ID",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = false,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 官服,Steam直装2
	 */
    private static GameChannel delphiGLBs02
    {
        // The same as delphiGLBs01 in every field except name and version, which is 1.0.0 here
        // instead of 0.0.1. showVersion is kept equal to version, as in every channel in this
        // class; changing only one of them makes the two differ.
        get
        {
            return new GameChannel()
            {
                name = "delphiGLBs02",
                source = Source.STEAM,
                payment = Payment.STEAM,
                version = "1.0.0",
                showVersion = "1.0.0",
                paymentGateway = "delphiSteam",
                paymentMethods = new string[] { PAYMENT_METHOD_STEAM },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                showRecordingBt = false,
                guideScoreWebUrl = "http://store.steampowered.com/recommended/recommendgame/STEAM_APP_ID",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = false,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服,Site直装1
	 */
    private static GameChannel delphitestsite
    {
        // The same settings as delphiseatest except that privacyUrl, userTermUrl and
        // closeHelpshiftNotification are left out. Those three fall back to GameChannel's own
        // defaults.
        get
        {
            return new GameChannel()
            {
                name = "delphitestsite",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服03
	 */
    private static GameChannel delphitest03
    {
        // A development-server test build at version 10.0.0 with most optional content on:
        // fullPackage and fullLanguages, prefixGameId "i", gift codes, isDailyTopupReward and
        // watchGameCG. Several other test channels copy this set with small changes, so a change
        // here does not carry over to them.
        get
        {
            return new GameChannel()
            {
                name = "delphitest03",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "10.0.0",
                showVersion = "10.0.0",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = true,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "i",
                closeHelpshiftNotification = true,
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                isDailyTopupReward = true,
				watchGameCG = true
            };
        }
    }

    /*
	 * 测试服渠道优化（无helpshift、警报）
	 */
    private static GameChannel delphiTESTyoutuber
    {
        // Points at the production servers while still paying through the delphitest3 gateway and
        // the test payment method. Compared with delphitest03 it drops showGiftCode and
        // isDailyTopupReward, and it adds disabledHelpShift on top of closeHelpshiftNotification.
        // Version, package, language and watchGameCG settings match delphitest03.
        get
        {
            return new GameChannel()
            {
                name = "delphiTESTyoutuber",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "10.0.0",
                showVersion = "10.0.0",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = true,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "i",
                closeHelpshiftNotification = true,
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG = true,
				disabledHelpShift = true
            };
        }
    }

    /*
	 * 测试服_amazon渠道优化
	 */
    private static GameChannel delphitestamazon03
    {
        // Amazon payment on the development servers with the delphitestamazon gateway. The source
        // stays Source.UNIC, while the production Amazon channel uses Source.UNIC_AMAZON. Apart
        // from payment, gateway, method and the missing watchGameCG, it carries delphitest03's
        // settings.
        get
        {
            return new GameChannel()
            {
                name = "delphitestamazon03",
                source = Source.UNIC,
                payment = Payment.AMAZON,
                version = "10.0.0",
                showVersion = "10.0.0",
                paymentGateway = "delphitestamazon",
                paymentMethods = new string[] { PAYMENT_METHOD_AMAZON },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = true,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "i",
                closeHelpshiftNotification = true,
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                isDailyTopupReward = true
            };
        }
    }

    /*
	 * 三方android直装
	 */
    private static GameChannel delphiGLBam01
    {
        // A production Amazon build, and the only channel here that sets isDeadPredict,
        // isMisoperation and isPassiveEffect to false; every other channel sets all three to true.
        // isAutoUlt stays true here too. It also turns off Facebook analytics and ads, sets
        // showWords, and points guideScoreWebUrl at an Amazon store link instead of Google Play.
        get
        {
            return new GameChannel()
            {
                name = "delphiGLBam01",
                source = Source.UNIC_AMAZON,
                payment = Payment.AMAZON,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiAmazon",
                paymentMethods = new string[] { PAYMENT_METHOD_AMAZON },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = true,
                gameCenterCode = GAME_CENTER_GOOGLE,
                showRecordingBt = false,
                guideScoreWebUrl = "http://www.amazon.com/gp/mas/dl/android?asin=AMAZON_ASIN",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = true,
                changeGameIcon = false,
                closeHelpshiftNotification = true,
                ad = Ad.NULL,
                isFacebookAnalytics = false,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = false,
                isMisoperation = false,
                isPassiveEffect = false
            };
        }
    }

    /*
	 * 测试服_hooaly渠道优化（无helpshift、警报）
	 */
    private static GameChannel delphitesthoolai03
    {
        // A Braleza build on the development servers. guideScoreWebUrl is set explicitly to null
        // rather than to an address. Shop crystals use the BONUS style, and media links, account
        // binding and ads are off. Help is disabled along with its notifications, gift codes and
        // the daily top-up reward are on, and loveAndPeace is set.
        get
        {
            return new GameChannel()
            {
                name = "delphitesthoolai03",
                source = Source.BRALEZA,
                payment = Payment.BRALEZA,
                version = "10.0.0",
                showVersion = "10.0.0",
                paymentGateway = "delphitesthoolai",
                paymentMethods = new string[] { PAYMENT_METHOD_BRALEZA },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = false,
                guideScoreWebUrl = null,
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "i",
                closeHelpshiftNotification = true,
                disabledHelpShift = true,
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.BONUS,
				showMediaLink = false,
                showBind = false,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                isDailyTopupReward = true,
                loveAndPeace = true
            };
        }
    }

    /*
	 * 测试服_独立渠道机制2
	 */
    private static GameChannel delphitest03ladder
    {
        // Matches delphitestsite in every field except that fullPackage is true here.
        // fullLanguages is still left unassigned, so the two flags may not match in this channel.
        get
        {
            return new GameChannel()
            {
                name = "delphitest03ladder",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服_终测渠道优化
	 */
    private static GameChannel delphiexperience
    {
        // One of three channels whose four server addresses are written inline instead of taken
        // from the DEVELOPMENT_ or PRODUCTION_ constants. Changing those constants therefore does
        // not move this channel. All its other fields match delphitestsite.
        get
        {
            return new GameChannel()
            {
                name = "delphiexperience",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = "http://user.gateway.staging.game.example",
                mainServer = "http://main.staging.game.example",
                announceServer = "http://announce.staging.game.example",
                resourceServer = "http://resource.staging.game.example",
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服_终测渠道优化02
	 */
    private static GameChannel delphiexperience02
    {
        // Identical to delphiexperience in every field except name, including the same inline
        // server addresses.
        get
        {
            return new GameChannel()
            {
                name = "delphiexperience02",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = "http://user.gateway.staging.game.example",
                mainServer = "http://main.staging.game.example",
                announceServer = "http://announce.staging.game.example",
                resourceServer = "http://resource.staging.game.example",
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服_本机终测渠道优化
	 */
    private static GameChannel delphilocaltest
    {
        // Also identical to delphiexperience apart from name. All three share the same inline
        // addresses, so an address change made in one copy has to be repeated in the other two to
        // keep them aligned.
        get
        {
            return new GameChannel()
            {
                name = "delphilocaltest",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = "http://user.gateway.staging.game.example",
                mainServer = "http://main.staging.game.example",
                announceServer = "http://announce.staging.game.example",
                resourceServer = "http://resource.staging.game.example",
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 谷歌InstantGame
	 */
    private static GameChannel delphiGOOGLEINSTANTPLAY
    {
        // Runs on the production servers with source and payment set to UNIC while listing the
        // Google Play method and the Google game center code. Package and languages are partial,
        // the DeltaDNA live flag is off and help is disabled. ad is never assigned, so it holds
        // GameChannel's initial value; without an initializer that is Ad.NULL, because that member
        // is 0.
        get
        {
            return new GameChannel()
            {
                name = "delphiGOOGLEINSTANTPLAY",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "UNCONFIGURED",
                paymentMethods = new string[] { PAYMENT_METHOD_GOOGLE_PLAY },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = false,
                fullPackage = false,
                fullLanguages = false,
                gameCenterCode = GAME_CENTER_GOOGLE,
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                disabledHelpShift = true
            };
        }
    }

    /*
	 * 官服谷歌独代01(首批apk)
	 */
    private static GameChannel delphiGLBa01
    {
        // This is the channel that Channel returns, so its values are what the game runs with,
        // except for the server fields, which GAME_SERVER_URL may replace. It is a production
        // Google build at 1.14.4 with partial package and languages, a recording button, Unity ads
        // and Facebook analytics and login. It is the only channel that sets splitAndroidPackage,
        // here to false.
        get
        {
            // Channel writes its server override into the object returned here, so the override
            // affects only that cached instance. Reading delphiGLBa01 again inside this class
            // gives a new object with the production addresses.
            return new GameChannel()
            {
                name = "delphiGLBa01",
                source = Source.GOOGLE,
                payment = Payment.GOOGLE,
                version = "1.14.4",
                showVersion = "1.14.4",
                paymentGateway = "delphiGoogle",
                paymentMethods = new string[] { PAYMENT_METHOD_GOOGLE_PLAY },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = false,
                fullLanguages = false,
                gameCenterCode = GAME_CENTER_GOOGLE,
                showRecordingBt = true,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                ad = Ad.UNITY,
                isFacebookAnalytics = true,
                facebookLogin = true,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG=true,
				splitAndroidPackage = false
            };
        }
    }

    /*
	 * 测试服_商店测试
	 */
    private static GameChannel delphiSHOPTEST
    {
        // delphitest03's settings with disabledHelpShift added and isDailyTopupReward left out. It
        // uses the same development servers, test gateway, version 10.0.0 and watchGameCG.
        get
        {
            return new GameChannel()
            {
                name = "delphiSHOPTEST",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "10.0.0",
                showVersion = "10.0.0",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = true,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "i",
                closeHelpshiftNotification = true,
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG = true,
				disabledHelpShift = true
            };
        }
    }

    /*
	 * IOS官服直装
	 */
    private static GameChannel delphiGLBi01
    {
        // A production iOS build at 1.0.6. It and delphiTEST02 are the only channels whose
        // activityConfig is {-1, 4, 4}; all the others use {-1, -1, 4}. It also sets the iOS
        // new-version alert key, the iOS game center code, prefixGameId "i", showWords, Facebook
        // analytics and login, and watchGameCG.
        get
        {
            return new GameChannel()
            {
                name = "delphiGLBi01",
                source = Source.APPLE,
                payment = Payment.APPLE,
                version = "1.0.6",
                showVersion = "1.0.6",
                paymentGateway = "delphiIOS",
                paymentMethods = new string[] { PAYMENT_METHOD_APPLE_IOS },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = false,
                fullLanguages = false,
                gameCenterCode = GAME_CENTER_IOS,
                showRecordingBt = true,
                guideScoreWebUrl = "https://itunes.apple.com/app/idIOS_APP_ID?action=write-review",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, 4, 4 },
                prefixGameId = "i",
                newVersionAlertKey = "FOUND_NEW_VERSION_IOS",
                showWords = true,
                ad = Ad.UNITY,
                isFacebookAnalytics = true,
                facebookLogin = true,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG = true
            };
        }
    }

    /*
	 * iOS TestFlight(支付有问题）
	 */
    private static GameChannel delphiTESTtestflight
    {
        // An Apple build on the production servers at the same version as delphiGLBi01. It differs
        // in several fields: fullPackage and fullLanguages are on, prefixGameId is "a" rather than
        // "i", and activityConfig is the common one. It has no new-version alert key, no Facebook
        // options and no watchGameCG, and its gateway string is UNCONFIGURED instead of delphiIOS.
        get
        {
            return new GameChannel()
            {
                name = "delphiTESTtestflight",
                source = Source.APPLE,
                payment = Payment.APPLE,
                version = "1.0.6",
                showVersion = "1.0.6",
                paymentGateway = "UNCONFIGURED",
                paymentMethods = new string[] { PAYMENT_METHOD_APPLE_IOS },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = true,
                gameCenterCode = GAME_CENTER_IOS,
                showRecordingBt = true,
                guideScoreWebUrl = "https://itunes.apple.com/app/idIOS_APP_ID?action=write-review",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * UNIC 测试用
	 */
    private static GameChannel delphiTEST
    {
        // Pays through the test gateway on the production servers at version 1.4.0. It sets the
        // Google game center code and helpShiftWebUrl but no guideScoreWebUrl, privacy link or
        // terms link. It leaves showRecordingBt unassigned, so that flag takes GameChannel's
        // default.
        get
        {
            return new GameChannel()
            {
                name = "delphiTEST",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "1.4.0",
                showVersion = "1.4.0",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = false,
                gameCenterCode = GAME_CENTER_GOOGLE,
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /// <summary>
    /// The test payment method on the production servers with the gateway string UNCONFIGURED. It
    /// sets no guideScoreWebUrl, game center code, help URL or prefixGameId, so all of these keep
    /// GameChannel's defaults.
    /// </summary>
    private static GameChannel delphiTESTa01
    {
        get
        {
            return new GameChannel()
            {
                name = "delphiTESTa01",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "UNCONFIGURED",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

     /// <summary>
     /// Google payment against the development servers through the delphitestgoogle gateway, with
     /// the Google game center code. The recording button, Facebook login and watchGameCG are on;
     /// the package and language flags are left unassigned.
     /// </summary>
     private static GameChannel delphitestgoogle
    {
        get
        {
            return new GameChannel()
            {
                name = "delphitestgoogle",
                source = Source.GOOGLE,
                payment = Payment.GOOGLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitestgoogle",
                paymentMethods = new string[] { PAYMENT_METHOD_GOOGLE_PLAY },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                gameCenterCode = GAME_CENTER_GOOGLE,
                showRecordingBt = true,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                facebookLogin = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG=true
            };
        }
    }

    /// <summary>
    /// delphitestgoogle plus fullPackage, fullLanguages and showGiftCode. The trailing comma after
    /// the last assignment is allowed in a C# object initializer and changes nothing.
    /// </summary>
    private static GameChannel delphitestgoogle03
    {
        get
        {
            return new GameChannel()
            {
                name = "delphitestgoogle03",
                source = Source.GOOGLE,
                payment = Payment.GOOGLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitestgoogle",
                paymentMethods = new string[] { PAYMENT_METHOD_GOOGLE_PLAY },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                gameCenterCode = GAME_CENTER_GOOGLE,
                showRecordingBt = true,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                fullPackage = true,
                fullLanguages = true,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = true,
                facebookLogin = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG = true,
            };
        }
    }

    /// <summary>
    /// Google source and payment with the production Google gateway, but without gameCenterCode,
    /// helpShiftWebUrl, isDeltaDNALive, prefixGameId, watchGameCG or any Facebook option. The blank
    /// line inside the initializer has no effect.
    /// </summary>
    private static GameChannel delphiTESTnewlogin
    {
        get
        {
            return new GameChannel()
            {
                name = "delphiTESTnewlogin",
                source = Source.GOOGLE,
                payment = Payment.GOOGLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiGoogle",
                paymentMethods = new string[] { PAYMENT_METHOD_GOOGLE_PLAY },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = true,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,

                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * iOS 测试用NEW LOGIN
	 */
    private static GameChannel delphiTESTnewloginIos
    {
        // Apple payment through the production delphiIOS gateway and servers, like delphiGLBi01,
        // but at 0.0.1 with fullPackage on and the common activityConfig. It has no prefixGameId,
        // DeltaDNA live flag, Facebook options or watchGameCG.
        get
        {
            return new GameChannel()
            {
                name = "delphiTESTnewloginIos",
                source = Source.APPLE,
                payment = Payment.APPLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiIOS",
                paymentMethods = new string[] { PAYMENT_METHOD_APPLE_IOS },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                fullPackage = true,
                gameCenterCode = GAME_CENTER_IOS,
                showRecordingBt = true,
                guideScoreWebUrl = "https://itunes.apple.com/app/idIOS_APP_ID?action=write-review",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, -1, 4 },
                newVersionAlertKey = "FOUND_NEW_VERSION_IOS",
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * Steam 测试用NEW LOGIN 
	 */
    private static GameChannel delphiTESTnewloginSteam
    {
        // The same as delphiGLBs01 without isDeltaDNALive and prefixGameId. It still runs against
        // the production servers and the production Steam gateway, with those two fields left at
        // their defaults.
        get
        {
            return new GameChannel()
            {
                name = "delphiTESTnewloginSteam",
                source = Source.STEAM,
                payment = Payment.STEAM,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiSteam",
                paymentMethods = new string[] { PAYMENT_METHOD_STEAM },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                showRecordingBt = false,
                guideScoreWebUrl = "http://store.steampowered.com/recommended/recommendgame/STEAM_APP_ID",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = false,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服升级测试，先拷贝相对版本adn文件 
	 */
    private static GameChannel delphitestupgrade
    {
        // Field for field the same as delphitestsite apart from name. The development servers,
        // test gateway, Unity ads and account binding therefore apply here too.
        get
        {
            return new GameChannel()
            {
                name = "delphitestupgrade",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服 IOS
	 */
    private static GameChannel delphitestios
    {
        // An iOS test build on the development servers with its own delphitestios gateway. It sets
        // the iOS game center code, the help URL, the recording button, the iOS new-version alert
        // key and watchGameCG, but no privacy link, terms link or prefixGameId.
        get
        {
            return new GameChannel()
            {
                name = "delphitestios",
                source = Source.APPLE,
                payment = Payment.APPLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitestios",
                paymentMethods = new string[] { PAYMENT_METHOD_APPLE_IOS },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                gameCenterCode = GAME_CENTER_IOS,
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                showRecordingBt = true,
                guideScoreWebUrl = "https://itunes.apple.com/app/idIOS_APP_ID?action=write-review",
                activityConfig = new int[] { -1, -1, 4 },
                newVersionAlertKey = "FOUND_NEW_VERSION_IOS",
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG=true,
            };
        }
    }

    /*
	 * 测试服 IOS
	 */
    private static GameChannel delphitestios03
    {
        // delphitestios plus privacy and terms links, showWords, gift codes and Facebook login,
        // with Facebook analytics explicitly off. Both channels use the delphitestios gateway
        // name.
        get
        {
            return new GameChannel()
            {
                name = "delphitestios03",
                source = Source.APPLE,
                payment = Payment.APPLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitestios",
                paymentMethods = new string[] { PAYMENT_METHOD_APPLE_IOS },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                gameCenterCode = GAME_CENTER_IOS,
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                showRecordingBt = true,
                guideScoreWebUrl = "https://itunes.apple.com/app/idIOS_APP_ID?action=write-review",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, -1, 4 },
                showWords = true,
                newVersionAlertKey = "FOUND_NEW_VERSION_IOS",
                ad = Ad.UNITY,
                isFacebookAnalytics = false,
                facebookLogin = true,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG=true,
            };
        }
    }

    /// <summary>
    /// A Mac test build: Apple payment with the Mac method, development servers, no ads and the Mac
    /// new-version alert key. It sets no game center code, guideScoreWebUrl or help URL.
    /// </summary>
    private static GameChannel delphitestmas
    {
        get
        {
            return new GameChannel()
            {
                name = "delphitestmas",
                source = Source.APPLE,
                payment = Payment.APPLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitestmas",
                paymentMethods = new string[] { PAYMENT_METHOD_APPLE_MAC },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                newVersionAlertKey = "FOUND_NEW_VERSION_MAC"
            };
        }
    }

    /// <summary>
    /// The same as delphitestmas except that newVersionAlertKey is not set, so this channel carries
    /// no Mac alert key.
    /// </summary>
    private static GameChannel delphitestmas03
    {
        get
        {
            return new GameChannel()
            {
                name = "delphitestmas03",
                source = Source.APPLE,
                payment = Payment.APPLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitestmas",
                paymentMethods = new string[] { PAYMENT_METHOD_APPLE_MAC },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                activityConfig = new int[] { -1, -1, 4 },
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 官服 MAC AppleStore直装
	 */
    private static GameChannel delphiGLBm01
    {
        // A production Mac build through the delphiMas gateway. It sets the live DeltaDNA flag,
        // prefixGameId "i", the Mac new-version key, privacy and terms links and a review link to
        // the Mac app page. Ads stay off, as in the Mac test channels.
        get
        {
            return new GameChannel()
            {
                name = "delphiGLBm01",
                source = Source.APPLE,
                payment = Payment.APPLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiMas",
                paymentMethods = new string[] { PAYMENT_METHOD_APPLE_MAC },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                showRecordingBt = false,
                guideScoreWebUrl = "https://itunes.apple.com/app/idMAC_APP_ID?action=write-review",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "i",
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                newVersionAlertKey = "FOUND_NEW_VERSION_MAC"
            };
        }
    }

    /*
	 * 测试服_alipay
	 */
    private static GameChannel delphitestalipay03
    {
        // Alipay on the development servers, and the only channel here that uses Ad.YOMOB; the
        // others use Ad.UNITY, Ad.NULL or leave ad unassigned. Source stays Source.UNIC, as in
        // every channel with Payment.ALIPAY. prefixGameId is "a", showWords is on, and the review
        // link still points at Google Play.
        get
        {
            return new GameChannel()
            {
                name = "delphitestalipay03",
                source = Source.UNIC,
                payment = Payment.ALIPAY,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitestalipay",
                paymentMethods = new string[] { PAYMENT_METHOD_ALIPAY },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = true,
                changeGameIcon = false,
                closeHelpshiftNotification = true,
                ad = Ad.YOMOB,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }


    /*
	 * 测试服_微软商店
	 */
    private static GameChannel delphitestmicrosoft03
    {
        // A Microsoft store test build that pairs Source.XBOXLIVE with Payment.UWP at version
        // 1.9.3. It is one of the two channels that set closeHelpshiftNotification to false
        // explicitly. Its review link is an https web page, while delphiGLBw01 uses the
        // ms-windows-store: scheme.
        get
        {
            return new GameChannel()
            {
                name = "delphitestmicrosoft03",
                source = Source.XBOXLIVE,
                payment = Payment.UWP,
                version = "1.9.3",
                showVersion = "1.9.3",
                paymentGateway = "delphitestmicrosoft",
                paymentMethods = new string[] { PAYMENT_METHOD_UWP },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = true,
                guideScoreWebUrl = "https://www.microsoft.com/store/apps/MS_STORE_PRODUCT_ID",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = false,
                changeGameIcon = false,
                closeHelpshiftNotification = false,
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 官服_微软商店
	 */
    private static GameChannel delphiGLBw01
    {
        // The production counterpart of delphitestmicrosoft03, with production servers and
        // gateway, version 0.0.1 and the live DeltaDNA flag. Its review link uses the
        // ms-windows-store: URI scheme, which the operating system hands to the store app rather
        // than a browser.
        get
        {
            return new GameChannel()
            {
                name = "delphiGLBw01",
                source = Source.XBOXLIVE,
                payment = Payment.UWP,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiMicrosoft",
                paymentMethods = new string[] { PAYMENT_METHOD_UWP },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = true,
                guideScoreWebUrl = "ms-windows-store://pdp/?productid=MS_STORE_PRODUCT_ID",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                isDeltaDNALive = true,
                showWords = false,
                changeGameIcon = false,
                closeHelpshiftNotification = false,
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 苹果审核渠道
	 */
    private static GameChannel delphiREVIEWa01
    {
        // Alipay payment on the production servers with the gateway string UNCONFIGURED. The
        // DeltaDNA live flag, help and ads are off, and watchGameCG is on. It is the only channel
        // that sets changeGameIcon to true; the others set it false or leave it out.
        get
        {
            return new GameChannel()
            {
                name = "delphiREVIEWa01",
                source = Source.UNIC,
                payment = Payment.ALIPAY,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "UNCONFIGURED",
                paymentMethods = new string[] { PAYMENT_METHOD_ALIPAY },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = false,
                fullPackage = true,
                fullLanguages = true,
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                changeGameIcon = true,
                closeHelpshiftNotification = true,
                disabledHelpShift = true,
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG=true,
            };
        }
    }

    /*
	 * IOS苹果商店，审核渠道
	 */
    private static GameChannel delphiREVIEWi01
    {
        // Pairs Source.UNIC with Payment.APPLE and the iOS method on the production servers, with
        // the gateway string UNCONFIGURED. Unlike delphiGLBi01, it sets no game center code and no
        // new-version alert key, and ads are off.
        get
        {
            return new GameChannel()
            {
                name = "delphiREVIEWi01",
                source = Source.UNIC,
                payment = Payment.APPLE,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "UNCONFIGURED",
                paymentMethods = new string[] { PAYMENT_METHOD_APPLE_IOS },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = false,
                fullPackage = true,
                fullLanguages = true,
                showRecordingBt = false,
                guideScoreWebUrl = "https://itunes.apple.com/app/idIOS_APP_ID?action=write-review",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "i",
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 国服谷歌渠道01
	 */
    private static GameChannel delphiCNa01
    {
        // Alipay on the production servers through delphiAlipay, with the Google game center code
        // and a Google Play review link. Languages are partial, showWords is on, and Facebook
        // analytics and ads are off. The trailing comma and blank line after the last assignment
        // are allowed by object initializer syntax.
        get
        {
            return new GameChannel()
            {
                name = "delphiCNa01",
                source = Source.UNIC,
                payment = Payment.ALIPAY,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiAlipay",
                paymentMethods = new string[] { PAYMENT_METHOD_ALIPAY },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = false,
                gameCenterCode = GAME_CENTER_GOOGLE,
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = true,
                changeGameIcon = false,
                closeHelpshiftNotification = true,
                ad = Ad.NULL,
                isFacebookAnalytics = false,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                
            };
        }
    }

    /*
	 * TAPTAP独服谷歌渠道(TEST)
	 */
    private static GameChannel delphiTAPTAPa01
    {
        // The same as delphiCNa01 except that fullLanguages is true and loveAndPeace is set. That
        // puts it among the five channels with loveAndPeace, alongside the four Braleza ones.
        get
        {
            return new GameChannel()
            {
                name = "delphiTAPTAPa01",
                source = Source.UNIC,
                payment = Payment.ALIPAY,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiAlipay",
                paymentMethods = new string[] { PAYMENT_METHOD_ALIPAY },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = true,
                gameCenterCode = GAME_CENTER_GOOGLE,
                showRecordingBt = false,
                guideScoreWebUrl = "https://play.google.com/store/apps/details?id=com.example.game&reviewid=0",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = true,
                changeGameIcon = false,
                closeHelpshiftNotification = true,
                ad = Ad.NULL,
                isFacebookAnalytics = false,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                loveAndPeace = true
            };
        }
    }

    /*
	 * 测试服_谷歌_FaceBook联合测试 
	 */
    private static GameChannel delphitestfacebook
    {
        // FACEBOOK source and payment on the development servers with the delphitestalipay gateway
        // and the Alipay method. Its review link goes to a Facebook apps page, and account
        // binding, showWords and ads are off.
        get
        {
            return new GameChannel()
            {
                name = "delphitestfacebook",
                source = Source.FACEBOOK,
                payment = Payment.FACEBOOK,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphitestalipay",
                paymentMethods = new string[] { PAYMENT_METHOD_ALIPAY },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = false,
                guideScoreWebUrl = "https://apps.facebook.com/FACEBOOK_APP_ID",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = false,
                changeGameIcon = false,
                closeHelpshiftNotification = true,
                ad = Ad.NULL,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = false,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * FaceBook官服
	 */
    private static GameChannel delphiGLBf01
    {
        // A production build with FACEBOOK source and payment through delphiAlipay and the Google
        // game center code. The live DeltaDNA flag and Facebook analytics are on; binding,
        // showWords and ads are off.
        get
        {
            return new GameChannel()
            {
                name = "delphiCNa01",
                source = Source.FACEBOOK,
                payment = Payment.FACEBOOK,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiAlipay",
                paymentMethods = new string[] { PAYMENT_METHOD_ALIPAY },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = false,
                gameCenterCode = GAME_CENTER_GOOGLE,
                showRecordingBt = false,
                guideScoreWebUrl = "https://apps.facebook.com/FACEBOOK_APP_ID",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = false,
                changeGameIcon = false,
                closeHelpshiftNotification = true,
                ad = Ad.NULL,
                isFacebookAnalytics = true,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = false,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 官服hoolai直装1（同hoolai-test，因为 oversea 跟 global 服 人数太多，需要分出来）
	 */
    private static GameChannel delphiHOOLAIa01
    {
        // A production Braleza build through delphiBraleza. Like delphitesthoolai03 it has no
        // review link, BONUS crystals, no binding, and help disabled. prefixGameId is "a" rather
        // than "i", isDeltaDNALive and showWords are on, and ad is never assigned, so it takes
        // GameChannel's default.
        get
        {
            return new GameChannel()
            {
                name = "delphiHOOLAIa01",
                source = Source.BRALEZA,
                payment = Payment.BRALEZA,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiBraleza",
                paymentMethods = new string[] { PAYMENT_METHOD_BRALEZA },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = false,
                showRecordingBt = false,
                guideScoreWebUrl = null,
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = true,
                changeGameIcon = false,
                closeHelpshiftNotification = true,
                disabledHelpShift = true,
                ShopCrystalStyle = ShopCrystalStyle.BONUS,
				showMediaLink = false,          //braleza sdk 不能回调切到后台 导致ios 直接闪退
                showBind = false,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                isDailyTopupReward = true,
                loveAndPeace = true
            };
        }
    }

    /*
	 * 官服hoolai直装1-为下playstore审核拆分出来的另外一套
	 */
    private static GameChannel delphiHOOLAIa02
    {
        // Identical to delphiHOOLAIa01 in every field except name.
        get
        {
            return new GameChannel()
            {
                name = "delphiHOOLAIa02",
                source = Source.BRALEZA,
                payment = Payment.BRALEZA,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiBraleza",
                paymentMethods = new string[] { PAYMENT_METHOD_BRALEZA },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = false,
                showRecordingBt = false,
                guideScoreWebUrl = null,
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = true,
                changeGameIcon = false,
                closeHelpshiftNotification = true,
                disabledHelpShift = true,
                ShopCrystalStyle = ShopCrystalStyle.BONUS,
				showMediaLink = false,          //braleza sdk 不能回调切到后台 导致ios 直接闪退
                showBind = false,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                isDailyTopupReward = true,
                loveAndPeace = true
            };
        }
    }

    /*
	 * 官服hoolai直装1-为普通下载拆分出来的另外一套
	 */
    private static GameChannel delphiHOOLAIa03
    {
        // Identical to delphiHOOLAIa01 and delphiHOOLAIa02 apart from name. A change to one of the
        // three copies has to be made in all of them to keep them equal.
        get
        {
            return new GameChannel()
            {
                name = "delphiHOOLAIa03",
                source = Source.BRALEZA,
                payment = Payment.BRALEZA,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiBraleza",
                paymentMethods = new string[] { PAYMENT_METHOD_BRALEZA },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = false,
                showRecordingBt = false,
                guideScoreWebUrl = null,
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                showWords = true,
                changeGameIcon = false,
                closeHelpshiftNotification = true,
                disabledHelpShift = true,
                ShopCrystalStyle = ShopCrystalStyle.BONUS,
				showMediaLink = false,          //braleza sdk 不能回调切到后台 导致ios 直接闪退
                showBind = false,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
                isDailyTopupReward = true,
                loveAndPeace = true
            };
        }
    }

    /*
	 * 测试服_渠道优化测试2
	 */
    private static GameChannel delphiTEST02
    {
        // Pays through the test gateway on the production servers at 1.9.5, otherwise mirroring
        // delphiGLBi01's iOS settings: the iOS game center code, review link and alert key, {-1,
        // 4, 4} activityConfig and prefixGameId "i". It adds fullPackage and fullLanguages and
        // keeps Facebook analytics, but not Facebook login or watchGameCG.
        get
        {
            return new GameChannel()
            {
                name = "delphiTEST02",
                source = Source.UNIC,
                payment = Payment.UNIC,
                version = "1.9.5",
                showVersion = "1.9.5",
                paymentGateway = "delphitest3",
                paymentMethods = new string[] { PAYMENT_METHOD_TEST },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = true,
                gameCenterCode = GAME_CENTER_IOS,
                showRecordingBt = true,
                guideScoreWebUrl = "https://itunes.apple.com/app/idIOS_APP_ID?action=write-review",
                privacyUrl = "http://www.game.example/privacy.html",
                userTermUrl = "http://www.game.example/tos.html",
                activityConfig = new int[] { -1, 4, 4 },
                prefixGameId = "i",
                newVersionAlertKey = "FOUND_NEW_VERSION_IOS",
                showWords = true,
                ad = Ad.UNITY,
                isFacebookAnalytics = true,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服asmsung直装
	 */
    private static GameChannel delphitestsamsung03
    {
        // Samsung payment on the development servers with the source left as Source.UNIC, at
        // version 10.0.0. Full package and languages, gift codes, prefixGameId "i" and a Galaxy
        // Store review link are set.
        get
        {
            return new GameChannel()
            {
                name = "delphitestsamsung03",
                source = Source.UNIC,
                payment = Payment.SAMSUNG,
                version = "10.0.0",
                showVersion = "10.0.0",
                paymentGateway = "delphitestsamsung",
                paymentMethods = new string[] { PAYMENT_METHOD_SAMSUNG },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = true,
                guideScoreWebUrl = "http://apps.samsung.com/appquery/appDetail.as?appId=com.example.game",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "i",
                closeHelpshiftNotification = true,
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 测试服asmsung直装
	 */
    private static GameChannel delphitestsamsung 
    {
        // The same fields as delphitestsamsung03 except name. The trailing space after the
        // property name in the declaration is ignored by the compiler.
        get
        {
            return new GameChannel()
            {
                name = "delphitestsamsung",
                source = Source.UNIC,
                payment = Payment.SAMSUNG,
                version = "10.0.0",
                showVersion = "10.0.0",
                paymentGateway = "delphitestsamsung",
                paymentMethods = new string[] { PAYMENT_METHOD_SAMSUNG },
                userServer = DEVELOPMENT_USER_SERVER,
                mainServer = DEVELOPMENT_MAIN_SERVER,
                announceServer = DEVELOPMENT_ANNOUNCE_SERVER,
                resourceServer = DEVELOPMENT_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                showRecordingBt = false,
                fullPackage = true,
                fullLanguages = true,
                guideScoreWebUrl = "http://apps.samsung.com/appquery/appDetail.as?appId=com.example.game",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "i",
                closeHelpshiftNotification = true,
                ad = Ad.UNITY,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = true,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true
            };
        }
    }

    /*
	 * 官服Galaxy Store直装1
	 */
    private static GameChannel delphiGLBss01
    {
        // A production Samsung build through delphiSamsung with prefixGameId "a" and the Google
        // game center code. The recording button, Facebook analytics and login, and watchGameCG
        // are on, together with full package and languages.
        get
        {
            return new GameChannel()
            {
                name = "delphiGLBss01",
                source = Source.UNIC,
                payment = Payment.SAMSUNG,
                version = "0.0.1",
                showVersion = "0.0.1",
                paymentGateway = "delphiSamsung",
                paymentMethods = new string[] { PAYMENT_METHOD_SAMSUNG },
                userServer = PRODUCTION_USER_SERVER,
                mainServer = PRODUCTION_MAIN_SERVER,
                announceServer = PRODUCTION_ANNOUNCE_SERVER,
                resourceServer = PRODUCTION_RESOURCE_SERVER,
                supportEmailAddress = "support@game.example",
                helpShiftWebUrl = "https://helpdesk.game.example/a/game/",
                isDeltaDNALive = true,
                fullPackage = true,
                fullLanguages = true,
                gameCenterCode = GAME_CENTER_GOOGLE,
                showRecordingBt = true,
                guideScoreWebUrl = "http://apps.samsung.com/appquery/appDetail.as?appId=com.example.game",
                activityConfig = new int[] { -1, -1, 4 },
                prefixGameId = "a",
                ad = Ad.UNITY,
                isFacebookAnalytics = true,
                facebookLogin = true,
                ShopCrystalStyle = ShopCrystalStyle.UNIC,
				showMediaLink = true,
                showBind = true,
                showGiftCode = false,
                isAutoUlt = true,
                isDeadPredict = true,
                isMisoperation = true,
                isPassiveEffect = true,
				watchGameCG=true,
            };
        }
    }

    /// <summary>
    /// Picks a channel on its first read and caches it. There is no setter, so switching channels
    /// means editing the property named inside the getter.
    /// </summary>
    public static GameChannel Channel
    {
        get
        {
            // Reads the cache first. Once _channel is set, the block below is skipped, so the
            // environment variable is read only on a read that finds the cache empty.
            GameChannel ret = _channel;

			// True only before the first read completes, since nothing in this class assigns null
			// back to _channel.
			if (ret == null)
            {
				// Takes a new object from the channel getter, so the overrides below change only
				// this instance. The constants and other reads of delphiGLBa01 are untouched.
				ret = delphiGLBa01;
                // GAME_SERVER_URL (e.g. http://127.0.0.1:5080) puts every server of the channel under it.
                string serverUrl = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                // IsNullOrEmpty counts both an unset variable, for which GetEnvironmentVariable
                // returns null, and an empty value as no override. In either case delphiGLBa01's
                // production addresses stay in place.
                if (!string.IsNullOrEmpty(serverUrl))
                {
                    ret.mainServer = serverUrl + "/master";
                    ret.userServer = serverUrl + "/user";
                    ret.announceServer = serverUrl + "/announce";
                    ret.resourceServer = serverUrl + "/resource";
                }
            }

            // Stores the result even when it came from the cache; after the first read this only
            // writes back the same reference. A later change to GAME_SERVER_URL has no effect,
            // because the branch above no longer runs.
            _channel = ret;
            // Returns the shared instance itself, not a copy. A caller that assigns to its fields
            // changes what every later reader of Channel sees.
            return ret;
        }
    }

    /// <summary>
    /// The ad provider a channel uses, set through each channel's ad field.
    /// </summary>
    public enum Ad
    {
        /// <summary>
        /// This member is 0, so it is default(Ad). A GameChannel field of this type that is never
        /// assigned and has no initializer reads as NULL; delphiGOOGLEINSTANTPLAY and the three
        /// delphiHOOLAIa channels leave ad out.
        /// </summary>
        NULL = 0,
        UNITY = 1,
        /// <summary>
        /// Assigned only by delphitestalipay03.
        /// </summary>
        YOMOB = 2,
    }

    /// <summary>
    /// The payment back end of a channel. The values run from 0 to 9 with no gaps. The matching
    /// paymentMethods string is set separately in each channel and is not derived from this value.
    /// </summary>
    public enum Payment
    {
        /// <summary>
        /// This member is 0, so it is default(Payment), and a payment field that is never assigned
        /// and has no initializer reads as UNIC.
        /// </summary>
        UNIC = 0,
        GOOGLE = 1,
        APPLE = 2,
        STEAM = 3,
        ALIPAY = 4,
        BRALEZA = 5,
        UWP = 6,
        FACEBOOK = 7,
        AMAZON = 8,
        SAMSUNG = 9,
    }

    /// <summary>
    /// How shop crystal offers are styled. BONUS is chosen only by the Braleza channels
    /// (delphitesthoolai03 and delphiHOOLAIa01 to a03); every other channel sets UNIC.
    /// </summary>
    public enum ShopCrystalStyle
    {
        UNIC = 0,
        BONUS = 1,
    }

    // The crystal card styles as the shop's cells name them: NORMAL shows a crystal's amount alone.
    public static class SHOP_CRYSTAL_STYLE
    {
        /// <summary>
        /// NORMAL has the same value as ShopCrystalStyle.UNIC, so comparing a channel's
        /// ShopCrystalStyle against either gives the same result.
        /// </summary>
        public const ShopCrystalStyle NORMAL = ShopCrystalStyle.UNIC;
    }

    /// <summary>
    /// Source codes with explicit values that are not contiguous and not in numeric order: FACEBOOK
    /// is 2 but declared near the end, and GOOGLE is 101. Any code that stores or compares the
    /// integer depends on these exact numbers. Reordering the members is harmless, but changing a
    /// number is not.
    /// </summary>
    public enum Source
    {
        /// <summary>
        /// No member is 0, so default(Source) has no name and would not equal UNIC. Every channel
        /// in this class assigns source explicitly.
        /// </summary>
        UNIC = 1,
        /// <summary>
        /// Used only by delphiGLBam01; the Amazon test channel uses UNIC instead.
        /// </summary>
        UNIC_AMAZON = 3,
        GOOGLE = 101,
        APPLE = 24,
        STEAM = 35,
        BRALEZA = 38,
        FACEBOOK = 2,
        XBOXLIVE = 39,
    }
}
