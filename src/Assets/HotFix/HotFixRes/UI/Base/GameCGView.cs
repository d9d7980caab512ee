/*
 * Plays the video clip loaded from Resources as a modal view with timed subtitles, a skip button
 * and a loading percentage. Show sets InGameCG and opens the view. OnEnter hides the subtitle
 * texts, and OnPlay pauses the main BGM, subscribes to the player's events and calls Prepare; when
 * preparation completes, playback starts. FrameReady updates the subtitles from the playback time.
 * An error, the end of the clip or a skip may each report a result tag to the SDK before calling
 * PlayCGEnd, which detaches the handlers and resumes the BGM; one frame later it stops the player,
 * hides the view and dispatches PLAYCG_END.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Video;
using System.Collections.Generic;
using superFunction;

public class GameCGView : BaseView
{
    public const string UI_RES_NAME = "GameCGPanel";
    public const string EVENT_NAME = "PLAYCG_END";
    public const string LOADING_EVENT_NAME = "LOADING_EVENT_NAME";
    private GameObject _rawGameObject;
    private GameObject _videoPlayerObj;
    private GameObject _loadinGameObject;
    private UIButton _skipButton;
    private Image _image;
    private UIText _centerText;
    private UIText _bottomText;
    private UIText _loadingText;
    private UIText _skilText;
    private VideoPlayer _videoPlayer;
    private AudioSource _audioSource;
    private Dictionary<int, VideoSubtitle> _videoSubtitles;

    private bool subtitleShow;
    private VideoSubtitle _shownSubtitle;
    public static bool InGameCG;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;
        InitComponent();
    }

    private void InitComponent()
    {
        _skipButton = uiComponents.buttons[0] as UIButton;
        _rawGameObject = uiComponents.objs[0];
        _videoPlayerObj = uiComponents.objs[1];
        _loadinGameObject = uiComponents.objs[2];
        _videoPlayer = _videoPlayerObj.GetComponent<VideoPlayer>();
        _audioSource = _videoPlayerObj.GetComponent<AudioSource>();
        // Routes the clip's audio track 0 through this AudioSource.
        _videoPlayer.SetTargetAudioSource(0, _audioSource);

        _image = uiComponents.images[0];
        _centerText = uiComponents.texts[0] as UIText;
        _bottomText = uiComponents.texts[1] as UIText;
        _skilText = uiComponents.texts[2] as UIText;
        _skilText.text = APIGame.LOC_TEXT("INFO_SKIP");
        _loadingText = uiComponents.texts[3] as UIText;

        VideoClip clip = Resources.Load<VideoClip>("gameCG");
        _videoPlayer.clip = clip;

        UIUtils.SetGameCGScale(_rawGameObject.GetComponent<RawImage>());

        // The progress listener is registered once at init; LoadingEvent shows the overlay each
        // time it is called.
        SuperFunction.Instance.AddEventListener<float>(APIGame.Instance().gameObject, LOADING_EVENT_NAME, LoadingEvent);
    }

    /// <summary>
    /// _data is a fraction: 0.456 shows "45%", because the int cast truncates.
    /// </summary>
    private void LoadingEvent(int _index, float _data)
    {
        _loadingText.text = string.Format("{0}%", (int)((_data) * 100));
        _loadinGameObject.SetActive(true);
        _loadingText.gameObject.SetActive(true);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _videoSubtitles = DataHelper.GetVideoSubtitles();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Zero-duration fades make both subtitle texts transparent at once, before playback
        // begins.
        _bottomText.DOFade(0, 0);
        _centerText.DOFade(0, 0);
        OnPlay();
    }

    private void OnPlay()
    {
        APIGame.audioManager.PauseBGM("bgm_main");
        _loadinGameObject.SetActive(false);
        _loadingText.gameObject.SetActive(false);
        _loadingText.text = "0%";
        // The handlers are attached before Prepare so that prepareCompleted has a receiver;
        // PlayCGEnd detaches each of them.
        _videoPlayer.errorReceived += ErrorReceived;
        _videoPlayer.loopPointReached += LoopPointReached;
        _videoPlayer.prepareCompleted += Prepared;
        // frameReady is raised only while sendFrameReadyEvents is true.
        _videoPlayer.sendFrameReadyEvents = true;
        _videoPlayer.frameReady += FrameReady;
        _videoPlayer.Prepare();
    }

    private void Prepared(VideoPlayer videoPlayer)
    {
        Log.Debug("CG Play : ");
        _videoPlayer.Play();
    }

    private void FrameReady(VideoPlayer videoPlayer, long frameIdx)
    {
        // Subtitle ranges are in milliseconds: 2.5 s of playback is looked up as 2500.
        VideoSubtitle _videoSubtitle = CheckSubtitle((float)(videoPlayer.time * 1000));
        // A subtitle is applied only when none is showing or when it differs from the current one,
        // so an unchanged line is not refaded every frame; outside every range, both texts fade
        // out.
        if (_videoSubtitle != null && (subtitleShow == false || _videoSubtitle != _shownSubtitle))
        {
            _shownSubtitle = _videoSubtitle;
            // A position of "bottom" uses the bottom text; any other position uses the center
            // text.
            if (_videoSubtitle.position == "bottom")
            {
                _centerText.DOFade(0, 0.5f);
                _bottomText.DOFade(1, 0.5f);
                _bottomText.gameObject.SetActive(true);
                // Subtitle data stores line breaks as a literal backslash-n, which is turned into
                // a real newline here.
                _bottomText.text = _videoSubtitle.text.Replace("\\n", "\n");
                subtitleShow = true;
            }
            else
            {
                _bottomText.DOFade(0, 0.5f);
                _centerText.gameObject.SetActive(true);
                _centerText.text = _videoSubtitle.text.Replace("\\n", "\n");
                _centerText.DOFade(1, 0.5f);
                subtitleShow = true;
            }
        }
        else if (_videoSubtitle == null)
        {
            _bottomText.DOFade(0, 0.5f);
            _centerText.DOFade(0, 0.5f);
            subtitleShow = false;
        }
    }

    /// <summary>
    /// A linear scan with inclusive bounds that returns the first match in dictionary enumeration
    /// order, or null when nothing matches or no subtitles are loaded.
    /// </summary>
    private VideoSubtitle CheckSubtitle(float time)
    {
        VideoSubtitle _videoSubtitle = null;
        if (_videoSubtitles != null)
        {
            foreach (KeyValuePair<int, VideoSubtitle> subtitle in _videoSubtitles)
            {
                VideoSubtitle videoSubtitle = subtitle.Value;
                if (videoSubtitle.start <= time && videoSubtitle.end >= time)
                {
                    _videoSubtitle = videoSubtitle;
                    break;
                }
            }
        }
        return _videoSubtitle;
    }

    private void ErrorReceived(VideoPlayer videoPlayer, string message)
    {
        Log.Debug("CG ERROR : ", message);
        // The SDK tag is sent only while the PREFS_KEY_NEED_PLAY_CG preference is empty; the other
        // end paths and Show apply the same check.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("PREFS_KEY_NEED_PLAY_CG")))
        {
            APIGame.sdk.SetExtData("cg_result_fail");
        }
        PlayCGEnd();
    }

    private void LoopPointReached(VideoPlayer videoPlayer)
    {   
        Log.Debug("CG ENd : ");
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("PREFS_KEY_NEED_PLAY_CG")))
        {
            APIGame.sdk.SetExtData("cg_result_ok");
        }
        PlayCGEnd();
    }

    private void PlayCGEnd()
    {
        APIGame.audioManager.UnPauseBGM("bgm_main");
        _videoPlayer.errorReceived -= ErrorReceived;
        _videoPlayer.loopPointReached -= LoopPointReached;
        _videoPlayer.prepareCompleted -= Prepared;
        _videoPlayer.frameReady -= FrameReady;
        StartCoroutine(Clear());
    }

    /// <summary>
    /// Remove runs before the event is dispatched, so listeners of PLAYCG_END already see InGameCG
    /// as false.
    /// </summary>
    private IEnumerator Clear()
    {
        yield return null;
        _videoPlayer.Stop();
        Remove();
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, EVENT_NAME);
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_skipButton).onClick = OnSkipButtonClick;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_skipButton).onClick = null;
    }

    private void OnSkipButtonClick(GameObject obj)
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("PREFS_KEY_NEED_PLAY_CG")))
        {
            APIGame.sdk.SetExtData("cg_result_pass");
        }
        PlayCGEnd();
    }

    /// <summary>
    /// InGameCG stays true until Remove is called.
    /// </summary>
    public static void Show()
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("PREFS_KEY_NEED_PLAY_CG")))
        {
            APIGame.sdk.SetExtData("cg_start");
        }
        InGameCG = true;
        APIGame.viewManager.ShowView<GameCGView>(null);
    }

    public static void Remove()
    {
        InGameCG = false;
        APIGame.viewManager.HideView<GameCGView>();
    }
}
