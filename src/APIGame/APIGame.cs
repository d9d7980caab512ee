using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using superFunction;
using gameObjectFactory;
using materialFactory;

/// <summary>
/// 游戏入口: the MonoBehaviour of the boot scene that starts the program. Its statics hold every manager;
/// Awake makes them, Start runs the boot: the config data and texts, the SDKs, the splash, the base assets
/// ("loadOver") and the resource check ("hotfixFinished") side by side, then the main loading screen, which
/// goes on to the login and the main city.
/// </summary>
public class APIGame : MonoBehaviour
{
    private const string SPLASH_RES_NAME = "SplashLogoPanel";
    private const string CLICK_EFFECT_RES_NAME = "ui_click_effect";
    private const string TAP_EFFECT_RES_NAME = "ui_tap_effect";
    private const string DEFAULT_FONT = "fonts/default";
    private const string TAP_LAYER = "UITap";
    private const float CLICK_EFFECT_TIME = 1f;

    private static APIGame _instance;

    public static APIGame Instance()
    {
        return _instance;
    }

    #region Managers

    public static ViewManager viewManager;
    public static ViewModelManager viewModelManager;
    public static EventManager<EventNotifyType, object> eventManager;
    public static ModuleManager moduleManager;
    public static DDNAManager ddnaManager;
    public static AudioManager audioManager;
    public static TipsManager tipsManager;
    public static ResourcesManager resourcesManager;
    public static MessageSocket messageSocket;
    public static LanguageManager languageManager;
    public static HttpManager httpManager;
    public static UIEffectManager uiEffectManager;
    public static HTSDK sdk;
    public static HTSDK paymentSdk;
    public static IAd adManager;
    public static AndroidJavaObject currentActivity;

    #endregion

    #region Materials

    public static Material uiDefaultMaterial;
    public static Material uiDefaultGreyMaterial;
    public static Material uiDefaultDarkMaterial;

    #endregion

    #region Boot state

    public bool splashOver { get; set; }
    public bool preloadAssetsFinished { get; set; }
    public bool allLoadOver { get; set; }
    public bool hotfixCheckHasFinished { get; set; }

    /// <summary>
    /// What the resource check found: the store version when this client must be updated (else null), and the
    /// resource packages to download.
    /// </summary>
    public Tuple<Version, List<ResourcePackage>> hotfixTuple { get; set; }

    #endregion

    private bool _clickEffectEnable = true;
    private readonly List<GameObject> _clickEffects = new List<GameObject>();
    private GameObject _tapEffect;

    void Awake()
    {
        _instance = this;
        TurnOnRecordLog(false);

        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        eventManager = new EventManager<EventNotifyType, object>();
        languageManager = new LanguageManager();
        UITextStyle.defaultFont = Resources.Load<Font>(DEFAULT_FONT);
        UIText.styleFactory = new UITextStyleFactory();
        ddnaManager = new DDNAManager();
        httpManager = new HttpManager();
        audioManager = new AudioManager();
        tipsManager = new TipsManager();
        resourcesManager = new ResourcesManager();
        messageSocket = new MessageSocket();
        uiEffectManager = new UIEffectManager();
        viewManager = new ViewManager();
        moduleManager = new ModuleManager();
        viewModelManager = new ViewModelManager();
    }

    void Start()
    {
        Log.Debug("APIGame start:", GameConfig.Channel.name, GameConfig.Channel.version, languageManager.language);

        DataHelper.Init();
        languageManager.SetLocalizationData(DataHelper.GetLocalTexts());

        sdk = CreateSdk(GameConfig.Channel.source);
        sdk.Init();
        paymentSdk = CreatePaymentSdk(GameConfig.Channel.payment);
        if (paymentSdk != sdk)
        {
            paymentSdk.Init();
        }
        adManager = AdFactory.Create(GameConfig.Channel.ad);
        if (adManager != null)
        {
            adManager.Init();
        }

        viewModelManager.Init();
        preloadAssetsFinished = true;

        ShowSplash();
        LoadBaseAssets();
        Hotfix.Check(OnHotfixChecked);
        StartCoroutine(ShowMainLoading());
    }

    void Update()
    {
        if (_clickEffectEnable && Input.GetMouseButtonDown(0))
        {
            ShowClickEffect(Input.mousePosition);
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            Game.DispatchEvent("EVENT_ENTER_FOREGROUND");
        }
    }

    #region Boot

    // The platform SDK of the channel's source (login, account).
    private static HTSDK CreateSdk(GameConfig.Source source)
    {
        switch (source)
        {
            case GameConfig.Source.BRALEZA:
                return new Braleza();
            case GameConfig.Source.APPLE:
                return new AppleStore();
            case GameConfig.Source.GOOGLE:
                return new GooglePlayer();
            case GameConfig.Source.XBOXLIVE:
                return new XboxLive();
            default:
                return new Unic();
        }
    }

    // The store SDK of the channel's payment; the platform SDK itself when it is that store.
    private static HTSDK CreatePaymentSdk(GameConfig.Payment payment)
    {
        switch (payment)
        {
            case GameConfig.Payment.GOOGLE:
                return sdk is GooglePlayer ? sdk : new GooglePlayer();
            case GameConfig.Payment.APPLE:
                return sdk is AppleStore ? sdk : new AppleStore();
            case GameConfig.Payment.BRALEZA:
                return sdk is Braleza ? sdk : new Braleza();
            case GameConfig.Payment.SAMSUNG:
                return new SamsungStore();
            case GameConfig.Payment.UWP:
                return new Uwp();
            default:
                return sdk;
        }
    }

    // The splash logos (a plain MonoBehaviour prefab from Resources); it sets splashOver when it ends.
    private void ShowSplash()
    {
        var prefab = Resources.Load<GameObject>(SPLASH_RES_NAME);
        var go = Instantiate(prefab, GameObject.Find("FrontUICanvas").transform, false);
        go.name = SPLASH_RES_NAME;
        if (go.GetComponent<SplashLogoView>() == null)
        {
            go.AddComponent<SplashLogoView>();
        }
    }

    // The materials the views use (MainCityMonthlyCardView, greyed buttons …), then "loadOver".
    private void LoadBaseAssets()
    {
        uiDefaultMaterial = MaterialFactory.Instance.GetMaterial("UIDefault");
        uiDefaultGreyMaterial = MaterialFactory.Instance.GetMaterial("UIGrey");
        uiDefaultDarkMaterial = MaterialFactory.Instance.GetMaterial("UIDefaultDark");

        allLoadOver = true;
        Log.Debug("APIGame loadOver");
        SuperFunction.Instance.DispatchEvent(gameObject, "loadOver");
    }

    private void OnHotfixChecked(Tuple<Version, List<ResourcePackage>> tuple)
    {
        hotfixTuple = tuple;
        hotfixCheckHasFinished = true;
        Log.Debug("APIGame hotfixFinished");
        SuperFunction.Instance.DispatchEvent(gameObject, "hotfixFinished");
    }

    // After the splash: the main loading screen, which waits for "loadOver" and "hotfixFinished" itself.
    private IEnumerator ShowMainLoading()
    {
        yield return new WaitUntil(() => splashOver);
        moduleManager.DispaterEventToModule("LoginModule", "MainLoading_show", Tuple.Create(true, true));
    }

    #endregion

    #region Texts

    /// <summary>
    /// The text of the key in the current language, formatted with the args; the key itself when there is none.
    /// </summary>
    public static string LOC_TEXT(string key, params object[] args)
    {
        var text = languageManager == null ? null : languageManager.GetText(key);
        if (text == null)
        {
            return key;
        }
        if (args == null || args.Length == 0)
        {
            return text;
        }
        try
        {
            return string.Format(text, args);
        }
        catch (System.FormatException)
        {
            Log.Warn("LOC_TEXT format error:", key, text);
            return text;
        }
    }

    /// <summary>
    /// LOC_TEXT with the "\n" written in the text made into line breaks.
    /// </summary>
    public static string LOC_TEXT_N(string key, params object[] args)
    {
        return LOC_TEXT(key, args).Replace("\\n", "\n");
    }

    #endregion

    #region Application

    public static void Exit()
    {
        Log.Debug("APIGame.Exit");
        currentActivity.Call("finish");
    }

    /// <summary>
    /// Restarts the app (after resource packages that ask for it), as the Android activity does it.
    /// </summary>
    public static void Restart()
    {
        Log.Debug("APIGame.Restart");
        currentActivity.Call("Restart", 200);
    }

    /// <summary>
    /// The back key at the root: asks whether to leave the game (Braleza's SDK asks itself, then calls Exit).
    /// </summary>
    public void ExitConfrim()
    {
        if (GameConfig.Channel.isBraleza)
        {
            sdk.Exit();
            return;
        }
        var content = TipContent.CreateTodoTip(LOC_TEXT("BUTTON_EXIT"), LOC_TEXT("BUTTON_010"), LOC_TEXT("MAIN_CITY_004"));
        SmallWindowView.Show(content, diag =>
        {
            if (diag == AlertDialog.OK)
            {
                Exit();
            }
        });
    }

    #endregion

    #region Push token

    /// <summary>
    /// The platform has given this device a push token.
    /// </summary>
    public static bool getDeviceToken
    {
        get { return sdk != null && !string.IsNullOrEmpty(sdk.GetDeviceTokenPlatform()); }
    }

    /// <summary>
    /// Registers the device's push token for the notifications.
    /// </summary>
    public static void SendDeviceToken()
    {
        var token = sdk.GetDeviceTokenPlatform();
        Log.Debug("SendDeviceToken:", token);
        HelpShiftUtil.RegisterDeviceToken(token);
    }

    #endregion

    #region Log

    /// <summary>
    /// The log recording was turned on by the player (5 taps on the splash logo), not by the boot.
    /// </summary>
    public static bool isManualTurnOnLog;

    public static void TurnOnRecordLog(bool manual)
    {
        isManualTurnOnLog = manual;
        Log.RememberLog(true);
    }

    public static void TurnOffRecordLog()
    {
        isManualTurnOnLog = false;
        Log.RememberLog(false);
    }

    /// <summary>
    /// Sends the recorded log to the analytics server.
    /// </summary>
    public static void UpLoadLogData()
    {
        var serverId = GameData.currentServer == null ? string.Empty : GameData.currentServer.id.ToString();
        ddnaManager.SendExceptionLog(GameData.actorId.ToString(), GameConfig.Channel.version, serverId, Log.rememberMsg.ToString());
    }

    #endregion

    #region Click effects

    /// <summary>
    /// The tutorial's tap marker (one, reused).
    /// </summary>
    public GameObject GetTapEffect()
    {
        if (_tapEffect == null)
        {
            _tapEffect = CreateEffect(TAP_EFFECT_RES_NAME);
            _tapEffect.SetActive(false);
        }
        return _tapEffect;
    }

    public void ClearClickEffect()
    {
        foreach (var effect in _clickEffects)
        {
            if (effect != null)
            {
                Destroy(effect);
            }
        }
        _clickEffects.Clear();
    }

    public void SetClickEffectEnable(bool enable)
    {
        _clickEffectEnable = enable;
    }

    private void ShowClickEffect(Vector3 screenPosition)
    {
        var effect = CreateEffect(CLICK_EFFECT_RES_NAME);
        effect.transform.position = viewManager.FrontUICamera.ScreenToWorldPoint(screenPosition);
        _clickEffects.Add(effect);
        StartCoroutine(RemoveClickEffect(effect));
    }

    private IEnumerator RemoveClickEffect(GameObject effect)
    {
        yield return new WaitForSeconds(CLICK_EFFECT_TIME);
        if (_clickEffects.Remove(effect) && effect != null)
        {
            Destroy(effect);
        }
    }

    // An effect over the front canvas, on the layer the screen captures leave out.
    private GameObject CreateEffect(string resName)
    {
        var effect = GameObjectFactory.Instance.GetGameObject(resName);
        effect.transform.SetParent(GameObject.Find("FrontUICanvas").transform, false);
        effect.layer = LayerMask.NameToLayer(TAP_LAYER);
        return effect;
    }

    #endregion
}
