/*
 * Base behaviour for UI views. Init caches the child cameras and creates the effect table, and
 * RefreshData stores the view's data. Show and Hide toggle visibility through a CanvasGroup and
 * those cameras rather than deactivating the object. OnEnter and OnExit broadcast VIEW_ENTER and
 * VIEW_EXIT through NotificationCenter; listeners are bound in OnEnterComplete and unbound in
 * OnExit. UI effects load asynchronously through APIGame.uiEffectManager and are tracked by key in
 * effectDic, so a load that finishes after its key was removed or reused is thrown away. Init must
 * run before Show, Hide or ShowUIEffect, because they read fields it sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using superFunction;
using UnityEngine.UI;
using UTween;

public abstract class BaseView : MonoBehaviour, IView
{
    /// <summary>
    /// Starts as MODAL_WINDOW_UNKNOW with depth 0; subclasses such as Dialog overwrite viewType in
    /// their Init.
    /// </summary>
    public ViewParams viewParams = new ViewParams(ViewType.MODAL_WINDOW_UNKNOW, 0);
    /// <summary>
    /// True from OnExit until OnExitComplete.
    /// </summary>
    public bool isExiting { get; set; }
    public const string VIEW_ENTER = "VIEW_ENTER";
    public const string VIEW_EXIT = "VIEW_EXIT";

    #region VIEW_DATA
    //**所有的Camera
    private Camera[] cameras;
    //**所有UI
    private UIComponents _uiComponents;
    /// <summary>
    /// Looked up on this GameObject on first access; if there is no UIComponents, it returns null
    /// and the lookup is retried on the next access.
    /// </summary>
    protected UIComponents uiComponents
    {
        get
        {
            if (_uiComponents == null)
            {
                _uiComponents = this.GetComponent<UIComponents>();
            }
            return _uiComponents;
        }
    }
    //**当前界面数据
    protected object data;
    #endregion

    #region UI和Effect相关处理
    /// <summary>
    /// 当前界面UI调整后图层
    /// </summary>
    public int currentSortingOrder { get; set; }

    /// <summary>
    /// 当前显示界面的UICanvas
    /// </summary>
    private static Canvas _frontUICanvas;
    /// <summary>
    /// Static, so every view shares one canvas, found by the object name "FrontUICanvas".
    /// GameObject.Find returns null when no active object has that name, and the GetComponent call
    /// on that result then throws.
    /// </summary>
    public static Canvas FrontUiCanvas
    {
        get
        {
            if (_frontUICanvas == null)
            {
                _frontUICanvas = GameObject.Find("FrontUICanvas").GetComponent<Canvas>();
            }
            return _frontUICanvas;
        }
    }
    private Camera _frontUICamera;
    public Camera FrontUICamera
    {
        get
        {
            if (_frontUICamera == null)
            {
                _frontUICamera = GameObject.Find("FrontUICamera").GetComponent<Camera>();
            }
            return _frontUICamera;
        }
    }


    /// <summary>
    /// Maps a caller's key to its effect name and loaded transform; the transform stays null while
    /// the load is pending.
    /// </summary>
    protected Dictionary<string, KeyValuePair<string, Transform>> effectDic;

    private CanvasGroup canvasGroup;

    public virtual void Init()
    {
        effectDic = new Dictionary<string, KeyValuePair<string, Transform>>();
        // The true argument also collects cameras on inactive children, so Show and Hide reach
        // them as well.
        cameras = this.GetComponentsInChildren<Camera>(true);
    }

    public virtual void RefreshData(object data)
    {
        this.data = data;
    }

    public virtual void AddEffectToView()
    {

    }
    #endregion

    #region 各种回调监听事件
    /// <summary>
    /// 如果有监听需要进行绑定
    /// </summary>
    public virtual void AddListener()
    {

    }

    /// <summary>
    /// 如果有监听绑定需要进行解绑
    /// </summary>
    public virtual void RemoveListener()
    {

    }

    /// <summary>
    /// Reuses the CanvasGroup or adds one, then makes the view visible and clickable and re-enables
    /// its cameras.
    /// </summary>
    public virtual void Show()
    {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
        }

        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;

        for (int index = 0; index < cameras.Length; index++)
        {
            cameras[index].enabled = true;
        }
        // MAIN_CITY_IN_TOP carries true only when viewManager reports no view on top of its stack.
        var temp = APIGame.viewManager.GetStackTopView();
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "MAIN_CITY_IN_TOP", temp == null);
    }

    /// <summary>
    /// Leaves the object active. It hides the view with alpha 0, stops raycasts and disables the
    /// cached cameras.
    /// </summary>
    public virtual void Hide()
    {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = this.gameObject.AddComponent<CanvasGroup>();
        }
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;

        for (int index = 0; index < cameras.Length; index++)
        {
            cameras[index].enabled = false;
        }
    }

    //当进入该界面时调用监听事件通知
    public virtual void OnEnter()
    {
        NotificationCenter.GetInstance().Notify(VIEW_ENTER, this);
    }

    public virtual void SetRefrenceResolution()
    {
        // Sets the shared canvas's CanvasScaler to 1125x750, which affects every view drawn on
        // that canvas.
        FrontUiCanvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1125,750);
    }

    /// <summary>
    /// Order: set the flag, unbind listeners, then notify, so VIEW_EXIT handlers see a view that
    /// has already dropped its listeners.
    /// </summary>
    public virtual void OnExit()
    {
        isExiting = true;
        RemoveListener();
        NotificationCenter.GetInstance().Notify(VIEW_EXIT, this);
    }
    /// <summary>
    /// Listeners are bound only here, so a view has none between OnEnter and OnEnterComplete.
    /// </summary>
    public virtual void OnEnterComplete()
    {
        AddListener();
    }

    public virtual void OnExitComplete()
    {
        isExiting = false;
    }

    public virtual void OnBackKeyHandler()
    {
        // Only MODAL_WINDOW_FULL views pop themselves; every other type just logs a warning.
        if (viewParams.viewType == ViewType.MODAL_WINDOW_FULL)
        {
            APIGame.viewManager.PopView(true);
        }
        else
        {
            Log.Warn("Unhandled back key:", this);
        }
    }
    #endregion

    /// <summary>
    /// 展示UI动画，UI动画成功加载结束后会产生回调
    /// </summary>
    protected void ShowUIEffect(string key, string effectName, Transform parent, string defaultUIAssetBundle = "ui_effect", System.Action<Transform> _cb = null, string _layer = "FontUI")
    {
        // A duplicate key is rejected with an error log, and the existing entry is left untouched.
        if (effectDic.ContainsKey(key))
        {
            Debug.LogError("key:" + key + "exist");
            return;
        }

        // Reserves the key with a null transform before the asynchronous load, so the callback can
        // tell whether the request is still wanted.
        effectDic.Add(key, new KeyValuePair<string, Transform>(effectName, null));

        var order = currentSortingOrder + 1;
        // The loaded object is destroyed if the key was removed meanwhile, or if it now names
        // another effect. Example: ShowUIEffect("glow","A"), then DestroyUIEffect("glow"), then
        // ShowUIEffect("glow","B"); when A arrives, the entry names B, so A is destroyed.
        System.Action<Transform> cb = delegate (Transform _tf)
        {
            if (!effectDic.ContainsKey(key))
            {
                GameObject.Destroy(_tf.gameObject);
                return;
            }

            if (effectDic[key].Key != effectName)
            {
                GameObject.Destroy(_tf.gameObject);
                return;
            }

            // Stores the transform so DestroyUIEffect and GetUIEffect can reach it; _cb runs only
            // for loads that are kept.
            effectDic[key] = new KeyValuePair<string, Transform>(effectName, _tf);

            if (_cb != null)
            {
                _cb(_tf);
            }
        };

        APIGame.uiEffectManager.ShowUIEffect(this, effectName, parent, defaultUIAssetBundle, cb, _layer);
    }

    /// <summary>
    /// 销毁UI动画，如果销毁时UI动画没有产生回调，销毁结束后不会产生任何回调
    /// </summary>
    protected void DestroyUIEffect(string key)
    {
        // If the load is still pending, only the key is removed; the callback later finds the key
        // missing and destroys the object itself.
        if (effectDic != null && effectDic.ContainsKey(key))
        {
            Transform tf = effectDic[key].Value;
            if (tf != null)
            {
                APIGame.uiEffectManager.DestroyUIEffect(this, tf);
            }

            effectDic.Remove(key);
        }
    }

    /// <summary>
    /// 获取一个UIEffect
    /// </summary>
    protected Transform GetUIEffect(string key)
    {
        // Returns null both for unknown keys and for effects that are still loading.
        if (effectDic != null && effectDic.ContainsKey(key))
        {
            return effectDic[key].Value;
        }

        return null;
    }

    /// <summary>
    /// 设置当前UI图层
    /// </summary>
    public virtual void SetViewSortingOrder(int sortingOrder)
    {
        currentSortingOrder = sortingOrder;
    }
}
