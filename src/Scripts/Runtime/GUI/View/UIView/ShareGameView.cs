/*
 * Shows a share dialog with a picture composed from a background, a logo, and the player's head,
 * frame and name. RefreshData assigns those four images, and each one sets a ready flag when its
 * sprite is in. After the enter transition, StartCaptureScreen waits for all four flags, clones
 * the composed object into the canvas container, renders BackUICamera into a texture and shows
 * that as the preview. The WeChat buttons write the texture to a PNG file and pass its path to
 * ShareTool. ShareCallback hides the HUD and forwards the result to the callback given by
 * SetShareCallback. OnExitComplete stops the coroutines and clears the flags for the next opening.
 */
using DG.Tweening;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShareGameView : Dialog
{
    public const string UI_RES_NAME = "ShareGamePanel";
    private UIButton _wechatBtn;
    private UIButton _wechateFriendBtn;
    private UIButton _facebookBtn;
    private UIButton _webBtn;
    private UIButton _saveImgBtn;
    private UIButton _backBtn;
    private UIText _titleText;
    private Image _shareImg;
    private GameObject _disposeObj;
    private GameObject _cloneDisposeObj;
    
    private Image _bgImg;
    private Image _logoImg;
    private Image _headImg;
    private Image _headFrameImg;
    private UIText _anaText;
    private UIText _playNameText;
    private RectTransform _bgRectTransform;

    /// <summary>
    /// Set by SetShareCallback and cleared in RemoveListener; it receives the result of every share
    /// route.
    /// </summary>
    private Action<bool> _shareCallback;
    private string _imgUrl;
    /// <summary>
    /// Holds the latest capture; it stays null until CaptureByCamera finishes.
    /// </summary>
    private Texture2D _snapshotTexture2D;
    private string _shareImgPath;

    private int _screenWidth;
    private int _screenHeight;
    /// <summary>
    /// One ready flag per image the capture needs. All four must be true before capture starts, and
    /// OnExitComplete resets them.
    /// </summary>
    private bool _bgReadyEnd;
    private bool _logoReadyEnd;
    private bool _headReadyEnd;
    private bool _headFrameReadyEnd;

    /// <summary>
    /// These handles are kept so OnExitComplete can stop a capture that is still waiting or still
    /// rendering when the dialog closes.
    /// </summary>
    private Coroutine _captureScreenWaitCoroutine;
    private Coroutine _captureScreenStartCoroutine;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL_UNKNOWN;
        currentSortingOrder = 30002;
        InitComments();
        InitFixText();

        // The file name is fixed, so each WeChat share overwrites the previous PNG.
        _shareImgPath = Hotfix.downloadedPath + "/share_game_view_img.png";
        // The capture size equals the front UI canvas rect, truncated to int; the camera render
        // below uses these dimensions.
        _screenWidth = (int)FrontUiCanvas.GetComponent<RectTransform>().GetWidth();
        _screenHeight = (int)FrontUiCanvas.GetComponent<RectTransform>().GetHeight();
    }

    private void InitComments()
    {
        // The indices must match the order of the components list: buttons 0 to 5 are wired to
        // WeChat, WeChat moments, Facebook, web, save and back.
        _wechatBtn = uiComponents.buttons[0] as UIButton;
        _wechateFriendBtn = uiComponents.buttons[1] as UIButton;
        _facebookBtn = uiComponents.buttons[2] as UIButton;
        _webBtn = uiComponents.buttons[3] as UIButton;
        _saveImgBtn = uiComponents.buttons[4] as UIButton;
        _backBtn = uiComponents.buttons[5] as UIButton;
        _titleText = uiComponents.texts[0] as UIText;
        _shareImg = uiComponents.images[0];
        _disposeObj = uiComponents.objs[0];
        // `_disposeObj` carries its own UIComponents. Image 0 is the logo and image 1 the
        // background, and its first object holds the head, the frame and the name text.
        var dUIComponents = _disposeObj.GetComponent<UIComponents>();
        _bgImg = dUIComponents.images[1];
        _logoImg = dUIComponents.images[0];
        _anaText = dUIComponents.texts[0] as UIText;
        var headUIComponents = dUIComponents.objs[0].GetComponent<UIComponents>();
        _headImg = headUIComponents.images[0];
        _headFrameImg = headUIComponents.images[1];
        _playNameText = headUIComponents.texts[0] as UIText;
        _bgRectTransform = _bgImg.GetComponent<RectTransform>();
    }

    private void InitFixText()
    {
        _anaText.text = APIGame.LOC_TEXT("SHARE_TAG_01");
        _titleText.text = APIGame.LOC_TEXT("COMMON_SHARE");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        
        // The image loads start here and set the ready flags that StartCaptureScreen waits on.
        RefreshDisposeObj(data);
        RefreshUI();

    }

    public override void OnEnterComplete()
    {
        base.OnEnterComplete();
        // Capture is deferred until the enter transition has finished.
        _captureScreenWaitCoroutine = StartCoroutine(StartCaptureScreen());
        
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        if (_captureScreenWaitCoroutine != null)
        {
            StopCoroutine(_captureScreenWaitCoroutine);
            _captureScreenWaitCoroutine = null;
        }

        if (_captureScreenStartCoroutine != null)
        {
            StopCoroutine(_captureScreenStartCoroutine);
            _captureScreenStartCoroutine = null;
        }
        // Without this reset, a reopened dialog would pass GetReadyResult at once on the previous
        // opening's flags.
        _bgReadyEnd = _logoReadyEnd = _headReadyEnd = _headFrameReadyEnd = false;
    }

    private bool GetReadyResult()
    {
        return _bgReadyEnd && _logoReadyEnd && _headReadyEnd && _headFrameReadyEnd;
    }

    private IEnumerator StartCaptureScreen()
    {
        // WaitUntil checks the flags every frame. If a sprite callback never fires, the wait lasts
        // until OnExitComplete stops it.
        yield return new WaitUntil( GetReadyResult);
        // A copy of the composed object goes into the canvas container for the camera render;
        // CaptureByCamera destroys it afterwards.
        _cloneDisposeObj = Instantiate(_disposeObj, APIGame.viewManager.CanvasContainer);
        _captureScreenStartCoroutine = StartCoroutine(CaptureByCamera());
    }

    private void RefreshUI()
    {
        // Each branch stores the result of its own app check in isHasWechat, so the web button
        // appears only when that check fails. Example: zh-CN without WeChat shows the web button
        // and hides the WeChat and Facebook buttons.
        bool isHasWechat = false;
        if (APIGame.languageManager.language == "zh-CN")
        {
            isHasWechat = CheckInstanceWechat();
            _wechatBtn.gameObject.SetActive(isHasWechat);
            _wechateFriendBtn.gameObject.SetActive(isHasWechat);
            _facebookBtn.gameObject.SetActive(false);
        }
        else
        {
            isHasWechat = CheckInstanceFacebook();
            _facebookBtn.gameObject.SetActive(isHasWechat);
            _wechatBtn.gameObject.SetActive(false);
            _wechateFriendBtn.gameObject.SetActive(false);
        }

        _webBtn.gameObject.SetActive(!isHasWechat);
    }
    
    private void RefreshDisposeObj(object data)
    {
        // A Texture2D marks the background ready at once, and a string is a sprite name whose
        // callback marks it. Any other data leaves `_bgReadyEnd` false, so capture never starts.
        if (data is Texture2D)
        {
            var texture2D = data as Texture2D;
            _bgImg.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero);
            _bgReadyEnd = true;
        }
        else if(data is string)
        {
            UIUtils.SetSprite(_bgImg, data as string, ()=>
            {
                _bgReadyEnd = true;
            } );
        }

        // A texture stretches to fill the parent, while a sprite name gets native size and device
        // scaling.
        SetBgCustom(data is Texture2D);
        if (APIGame.languageManager.language == "zh-CN")
        {
            UIUtils.SetSprite(_logoImg, "main_logo_1", ()=> _logoReadyEnd = true);
        }
        else
        {
            UIUtils.SetSprite(_logoImg, "main_logo", ()=> _logoReadyEnd = true);
        }
        RefreshHead();
    }
    
    private void SetBgCustom(bool isCaptureScreen)
    {
        if (isCaptureScreen)
        {
            _bgRectTransform.anchorMin = Vector2.zero;
            _bgRectTransform.anchorMax = Vector2.one;
            _bgRectTransform.SetLeft(0);
            _bgRectTransform.SetRight(0);
            _bgRectTransform.SetTop(0);
            _bgRectTransform.SetBottom(0);
        }
        else
        {
            _bgRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            _bgRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            _bgRectTransform.SetHeight(1550);
            _bgRectTransform.SetWidth(750);
            _bgImg.transform.localScale = Vector2.one;
            _bgImg.SetNativeSize();
            if (APIGame.viewManager.isIpad)
            {
                // On iPad the height is set to the front canvas height and the width is scaled by
                // the same rate, keeping the aspect ratio. Example: a 1550-high image under a
                // 2048-high canvas gives a rate of about 1.32, so a width of 750 becomes about
                // 991.
                float rate;
                var mainCanvas = APIGame.viewManager.CanvasFrontContainer.transform as RectTransform;
                rate = mainCanvas.rect.height / (_bgImg.transform as RectTransform).rect.height;
                (_bgImg.transform as RectTransform).SetHeight(mainCanvas.rect.height);
                (_bgImg.transform as RectTransform).SetWidth((_bgImg.transform as RectTransform).rect.width * rate);
            }

            if (APIGame.viewManager.isIphoneX)
            {
                UIUtils.SetIphoneXSpriteScale(_bgImg);
            }
            
        }
        
    }
    
    private void RefreshHead()
    {
        // The head and frame sprite names come from the actor's face and title records, and each
        // SetSprite callback sets its ready flag.
        var iconStr = DataHelper.GetFace(GameData.actor.face.id).resource.icon;
        var frame = DataHelper.GetTitle(GameData.actor.title.id).resource.icon;
        UIUtils.SetSprite(_headImg, iconStr, ()=> _headReadyEnd = true);
        UIUtils.SetSprite(_headFrameImg, frame, ()=> _headFrameReadyEnd = true);
        _playNameText.text = GameData.actor.name;
    }

    private bool CheckInstanceWechat()
    {
        return GameUtil.CheckInstanceWechat();
    }

    private bool CheckInstanceFacebook()
    {
        return GameUtil.CheckInstanceFacebook();
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_wechatBtn).onClick = OnShareWechatBtn;
        UIEventTrigger.Get(_wechateFriendBtn).onClick = OnShareWechatFriendBtn;
        UIEventTrigger.Get(_facebookBtn).onClick = OnShareFacebookBtn;
        UIEventTrigger.Get(_webBtn).onClick = OnShareWebBtn;
        UIEventTrigger.Get(_saveImgBtn).onClick = OnSaveBtn;
        UIEventTrigger.Get(_backBtn).onClick = OnBackBtn;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_wechatBtn).onClick = null;
        UIEventTrigger.Get(_wechateFriendBtn).onClick = null;
        UIEventTrigger.Get(_facebookBtn).onClick = null;
        UIEventTrigger.Get(_webBtn).onClick = null;
        UIEventTrigger.Get(_saveImgBtn).onClick = null;
        UIEventTrigger.Get(_backBtn).onClick = null;
        // The callback is cleared along with the listeners, so results are forwarded only after
        // SetShareCallback is called again.
        _shareCallback = null;
    }

    private byte[] GetImageDatas()
    {
        // This needs a captured texture; both WeChat handlers return early while
        // `_snapshotTexture2D` is null.
        return _snapshotTexture2D.EncodeToPNG();
    }
    
    private string GetShareImgPath()
    {
        byte[] bytes = GetImageDatas();
        // FileMode.Create truncates an existing file, so the PNG is fully replaced each time.
        using (FileStream fileStream = File.Open(_shareImgPath, FileMode.Create))
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(fileStream))
            {
                binaryWriter.Write(bytes);
                binaryWriter.Flush();
            }
        }

        return _shareImgPath;
    }
    
    public void SetShareCallback(Action<bool> callback)
    {
        _shareCallback = callback;
    }
    
    private void OnShareWechatBtn(GameObject go)
    {
        if (_snapshotTexture2D == null) return;
        // The HUD shown here is removed in ShareCallback when ShareTool reports back.
        HUDView.Show(null);
        // The snapshot is written to disk synchronously before the call, because ShareTool takes a
        // file path.
        ShareTool.ShareImageToWechat(GetShareImgPath(), ShareTool.WECHAT_SHARE_TYPE.Wechat_Friend, ShareCallback);
    }
    
    private void OnShareWechatFriendBtn(GameObject go)
    {
        if (_snapshotTexture2D == null) return;
        HUDView.Show(null);
        ShareTool.ShareImageToWechat(GetShareImgPath(), ShareTool.WECHAT_SHARE_TYPE.Wechat_Moments, ShareCallback);
    }
    
    private void OnShareFacebookBtn(GameObject go)
    {
        HUDView.Show(null);
        // This route shares a link rather than the snapshot, so no texture check is done.
        ShareTool.ShareLinkToFacebook(_imgUrl, ShareCallback);
    }
    
    private void OnShareWebBtn(GameObject go)
    {
        HUDView.Show(null);
        ShareTool.ShareWithWebUrl(ShareCallback);
    }

    private void OnSaveBtn(GameObject go)
    {
        GameUtil.SaveCaptureScreen(_snapshotTexture2D);
    }
    
    private void OnBackBtn(GameObject go)
    {
        Close(null);
    }
    
    private void ShareCallback(bool result)
    {
        // Every share route ends here, removing the HUD its button handler showed before
        // forwarding the result.
        HUDView.Remove();
        if (_shareCallback != null)
        {
			_shareCallback(result);
        }
    }

    /// <summary>
    /// 屏幕截图
    /// </summary>
    /// <returns></returns>
    IEnumerator CaptureScreen()
    {
        // Waiting for the end of the frame lets rendering finish before ReadPixels reads the
        // framebuffer.
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(_screenWidth, _screenHeight);
        tex.ReadPixels(new Rect(0, tex.height,tex.width,tex.height), 0, 0);
        tex.Apply();
        _shareImg.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        _snapshotTexture2D = tex;

        HUDView.Remove();
    }
    
    /// <summary>
    /// 用UI相机渲染截图
    /// </summary>
    /// <returns></returns>
    IEnumerator CaptureByCamera()
    {
        // Rendering happens at the end of the frame, after this frame's UI updates, including the
        // clone added in StartCaptureScreen.
        yield return new WaitForEndOfFrame();
        Camera mCamera = APIGame.viewManager.BackUICamera;
        //设置相机的RenderTexture为刚刚创建的RenderTexture
        RenderTexture mRender = new RenderTexture(_screenWidth, _screenHeight, 0);
        // Redirecting the camera into `mRender` produces an image at canvas size rather than
        // screen size.
        mCamera.targetTexture = mRender; //设置相机的渲染目标
        mCamera.Render(); //开始渲染
        //激活这个rt, 并从中中读取像素。
        RenderTexture.active = mRender; //设置活动的RenderTexture
        // RGB24 drops alpha, and false means no mipmaps.
        Texture2D mTexture = new Texture2D(_screenWidth, _screenHeight, TextureFormat.RGB24, false);
        // ReadPixels reads from RenderTexture.active, which is why `mRender` is made active first;
        // Apply uploads the pixels so the sprite shows them.
        mTexture.ReadPixels(new Rect(0, 0, mTexture.width, mTexture.height), 0, 0);
        mTexture.Apply();

        _shareImg.sprite = Sprite.Create(mTexture, new Rect(0, 0, mTexture.width, mTexture.height), Vector2.zero);

        _snapshotTexture2D = mTexture;

        // The camera target and the active texture are cleared before `mRender` is destroyed, so
        // the camera renders to the screen again.
        mCamera.targetTexture = null;
        RenderTexture.active = null; //赋值为空对象，表示没有使用任何RenderTexture
        Destroy(mRender);
        // Only the clone made for this capture is removed; `_disposeObj` stays for later openings.
        Destroy(_cloneDisposeObj);
    }
}
