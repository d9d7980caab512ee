using System;
using System.Collections.Generic;
using DG.Tweening;
using gameObjectFactory;
using UnityEngine;
using UnityEngine.UI;
using UTween;

/// <summary>
/// Opens and closes the views and keeps the view stack.
/// A view is made once, from the prefab its class names in UI_RES_NAME (through GameObjectFactory), under the
/// canvas of its ViewContainerType, and initialised (Init); after that it is entered and exited as the game asks.
/// Full windows and dialogs go on the stack, whose top is the view the back key and Dialog.Close act on; scenes,
/// tips and the other overlays (header, toast, HUD, loading) are shown beside it. Every change of the stack is
/// dispatched as VIEW_STACK_CHANGED with the new top view.
/// </summary>
public class ViewManager
{
    // The design size of the screens (BaseView.SetRefrenceResolution).
    private const float REFERENCE_WIDTH = 1125f;
    private const float REFERENCE_HEIGHT = 750f;

    // Sorting orders of the views that set none themselves in Init: scenes at the bottom, the stack above them
    // (under the header, 3000), tips and overlays above all but the views with their own order.
    private const int SCENE_SORTING_ORDER = 0;
    /// <summary>
    /// A stack view's order is 100 plus 10 for each place above the bottom, so index 4 gives 140.
    /// The step leaves room for the modal layer, which is set one below its dialog.
    /// </summary>
    private const int STACK_SORTING_ORDER = 100;
    private const int STACK_SORTING_STEP = 10;
    private const int TIPS_SORTING_ORDER = 20000;

    // What Stash set aside: the views it hid and the stack it took down.
    private class StashEntry
    {
        public List<BaseView> views = new List<BaseView>();
        public List<BaseView> stack = new List<BaseView>();
    }

    /// <summary>
    /// One view per class: a ShowView for a class already made reuses this instance.
    /// </summary>
    private readonly Dictionary<Type, BaseView> _views = new Dictionary<Type, BaseView>();
    /// <summary>
    /// Entered and not yet exited, so it also holds the views Stash has hidden.
    /// </summary>
    private readonly List<BaseView> _openViews = new List<BaseView>();
    private readonly List<BaseView> _stack = new List<BaseView>();
    private readonly List<StashEntry> _stashes = new List<StashEntry>();
    /// <summary>
    /// Orders a view set for itself in Init; they win over the stack and tips orders wherever the
    /// view sits.
    /// </summary>
    private readonly Dictionary<BaseView, int> _ownSortingOrders = new Dictionary<BaseView, int>();
    /// <summary>
    /// The end of the tween still playing for a view, run by the tween or by FinishTween, whichever
    /// comes first.
    /// </summary>
    private readonly Dictionary<BaseView, Action> _tweenEnds = new Dictionary<BaseView, Action>();
    private readonly Dictionary<string, GameObject> _sceneObjects = new Dictionary<string, GameObject>();
    private ModalLayer _modalLayer;

    public ViewManager()
    {
    }

    #region 场景中的画布和相机

    public RectTransform CanvasFrontContainer
    {
        get
        {
            GameObject go = FindSceneObject("FrontUICanvas");
            return go != null ? go.transform as RectTransform : null;
        }
    }

    public Transform CanvasContainer
    {
        get
        {
            GameObject go = FindSceneObject("BackUICanvas");
            return go != null ? go.transform : null;
        }
    }

    public GraphicRaycaster CanvasFrontGraphicRaycaster
    {
        get { return FindSceneComponent<GraphicRaycaster>("FrontUICanvas"); }
    }

    public Camera FrontUICamera
    {
        get { return FindSceneComponent<Camera>("FrontUICamera"); }
    }

    public Camera BackUICamera
    {
        get { return FindSceneComponent<Camera>("BackUICamera"); }
    }

    public Camera BackSceneCamera
    {
        get { return FindSceneComponent<Camera>("BackSceneCamera"); }
    }

    public Camera FightCamera
    {
        get { return FindSceneComponent<Camera>("FightCamera"); }
    }

    public Transform FightContainer
    {
        get
        {
            GameObject go = FindSceneObject("FightContainer");
            return go != null ? go.transform : null;
        }
    }

    // Found once by name and kept, so that they are still known while the game has them deactivated.
    private GameObject FindSceneObject(string name)
    {
        GameObject go;
        // A destroyed object compares equal to null in Unity, so it is looked up again; a name not
        // found is searched for on every call.
        if (!_sceneObjects.TryGetValue(name, out go) || go == null)
        {
            // GameObject.Find sees only active objects, so the first lookup must come while the
            // object is active.
            go = GameObject.Find(name);
            _sceneObjects[name] = go;
        }
        return go;
    }

    private T FindSceneComponent<T>(string name) where T : Component
    {
        GameObject go = FindSceneObject(name);
        return go != null ? go.GetComponent<T>() : null;
    }

    #endregion

    #region 屏幕

    public int ScreenWidth
    {
        get { return Screen.width; }
    }

    public int ScreenHeight
    {
        get { return Screen.height; }
    }

    // Screen pixels per UI unit: the design size fitted into the screen.
    public float scaleFactor
    {
        // A 2436x1125 screen gives min(2.165, 1.5) = 1.5, so the height decides.
        get { return Mathf.Min(ScreenWidth / REFERENCE_WIDTH, ScreenHeight / REFERENCE_HEIGHT); }
    }

    // 4:3 (iPad) is narrower than the design size (3:2).
    public bool isIpad
    {
        get { return AspectRatio < REFERENCE_WIDTH / REFERENCE_HEIGHT; }
    }

    // An iPhone X screen is about 2.17:1.
    public bool isIphoneX
    {
        get { return AspectRatio > 2f; }
    }

    // The long side of the screen over its short side.
    private float AspectRatio
    {
        get
        {
            float longSide = Mathf.Max(ScreenWidth, ScreenHeight);
            // At least 1, so a zero-sized screen does not divide by zero.
            float shortSide = Mathf.Max(1, Mathf.Min(ScreenWidth, ScreenHeight));
            return longSide / shortSide;
        }
    }

    #endregion

    #region 界面

    /// <summary>
    /// Opens the view with the data. A full window or dialog is pushed on the stack. A view already open is given
    /// the new data where it is; one that Stash set aside is shown again with it.
    /// </summary>
    public T ShowView<T>(object data = null) where T : BaseView
    {
        T view = GetView<T>();
        if (view == null)
        {
            view = CreateView<T>();
            if (view == null)
            {
                return null;
            }
        }

        StashEntry entry = FindStash(view);
        if (entry != null)
        {
            entry.views.Remove(view);
            // A view stashed from the stack comes back on top of the current stack, not at its old
            // place.
            bool wasInStack = entry.stack.Remove(view);
            if (wasInStack)
            {
                _stack.Add(view);
                view.transform.SetAsLastSibling();
                view.SetViewSortingOrder(GetSortingOrder(view));
            }
            // It was never exited, so OnEnter and the enter tween do not run again.
            view.Show();
            view.RefreshData(data);
            if (wasInStack)
            {
                OnStackChanged();
            }
            return view;
        }

        if (_openViews.Contains(view))
        {
            // A stack view or scene that is already open keeps its place and order; only its data
            // changes.
            if (IsStackView(view) || view.viewParams.viewType == ViewType.MODAL_WINDOW_SCENE)
            {
                view.RefreshData(data);
                return view;
            }
            // An overlay shown again (a toast, a tip) is entered again, as it reads its data when entered.
            ExitView(view, false);
        }

        bool isStackView = IsStackView(view);
        if (isStackView)
        {
            // Pushed before EnterView, whose sorting order comes from the view's index on the
            // stack.
            _stack.Add(view);
        }
        EnterView(view, data);
        if (isStackView)
        {
            // After EnterView, so the modal layer is placed against the dialog's new sorting
            // order.
            OnStackChanged();
        }
        return view;
    }

    /// <summary>
    /// The view of this class if it has been made (open or not), else null.
    /// </summary>
    public T GetView<T>() where T : BaseView
    {
        BaseView view;
        if (_views.TryGetValue(typeof(T), out view))
        {
            if (view != null)
            {
                return view as T;
            }
            // A destroyed view is dropped from every record, and the next ShowView makes it anew.
            Forget(view);
        }
        return null;
    }

    /// <summary>
    /// Closes the view (with its exit tween) wherever it is.
    /// </summary>
    public void HideView<T>() where T : BaseView
    {
        T view = GetView<T>();
        if (view == null || !_openViews.Contains(view))
        {
            return;
        }
        // A view Stash set aside is already hidden: it is exited without a tween and the current
        // stack is left untouched.
        if (RemoveFromStashes(view))
        {
            ExitView(view, false);
            return;
        }
        bool wasInStack = _stack.Remove(view);
        // It has already left _openViews, so a ShowView during the exit tween enters it again.
        ExitView(view, true);
        if (wasInStack)
        {
            OnStackChanged();
        }
    }

    /// <summary>
    /// Closes the view and destroys it; the next ShowView makes it anew.
    /// </summary>
    public void RemoveView<T>() where T : BaseView
    {
        T view = GetView<T>();
        if (view == null)
        {
            return;
        }
        // It is taken out of the stashes too, so StashPop cannot bring it back.
        RemoveFromStashes(view);
        bool wasInStack = _stack.Remove(view);
        if (_openViews.Contains(view))
        {
            ExitView(view, false);
        }
        else
        {
            // A closed view may still be playing its exit tween; its end runs now, before the
            // object is destroyed.
            FinishTween(view);
        }
        // Unity destroys the object at the end of the frame; the records go now, so GetView stops
        // returning it at once.
        Forget(view);
        UnityEngine.Object.Destroy(view.gameObject);
        if (wasInStack)
        {
            OnStackChanged();
        }
    }

    /// <summary>
    /// Closes the top view of the stack, with its exit tween when withTween is set.
    /// </summary>
    public void PopView(bool withTween = false)
    {
        if (_stack.Count == 0)
        {
            return;
        }
        BaseView top = _stack[_stack.Count - 1];
        _stack.RemoveAt(_stack.Count - 1);
        ExitView(top, withTween);
        OnStackChanged();
    }

    /// <summary>
    /// Closes the views above the view of this class, so that it is the top; all of them when it is not on the stack.
    /// </summary>
    public void PopViewUntil<T>() where T : BaseView
    {
        // Matches the exact class, not its subclasses. The index is -1 when the class is absent,
        // which closes the whole stack.
        int index = _stack.FindLastIndex(view => view.GetType() == typeof(T));
        PopViewsAbove(index);
    }

    /// <summary>
    /// Closes every view of the stack.
    /// </summary>
    public void PopAllView()
    {
        PopViewsAbove(-1);
    }

    // Takes the views above the index off the stack, then closes them, the top first.
    private void PopViewsAbove(int index)
    {
        // Nothing above the index (it is the top, or the stack is empty): no change and no event.
        // With 4 views and index 1, views 3 and then 2 are closed.
        if (index >= _stack.Count - 1)
        {
            return;
        }
        List<BaseView> popped = _stack.GetRange(index + 1, _stack.Count - index - 1);
        // The stack is cut before any exit, and one VIEW_STACK_CHANGED covers all the closed
        // views.
        _stack.RemoveRange(index + 1, popped.Count);
        for (int i = popped.Count - 1; i >= 0; i--)
        {
            ExitView(popped[i], false);
        }
        OnStackChanged();
    }

    /// <summary>
    /// Sets aside every open view but the given ones (a battle is about to take the screen): they are hidden and
    /// the stack is taken down until StashPop.
    /// </summary>
    public void Stash(params BaseView[] keep)
    {
        List<BaseView> kept = keep != null ? new List<BaseView>(keep) : new List<BaseView>();
        StashEntry entry = new StashEntry();
        foreach (BaseView view in _openViews)
        {
            // A view still held by an older Stash stays with that one, so only the older StashPop
            // shows it again.
            if (!kept.Contains(view) && FindStash(view) == null)
            {
                entry.views.Add(view);
            }
        }
        foreach (BaseView view in _stack)
        {
            if (!kept.Contains(view))
            {
                entry.stack.Add(view);
            }
        }
        _stack.RemoveAll(view => entry.stack.Contains(view));
        _stashes.Add(entry);
        foreach (BaseView view in entry.views)
        {
            // A tween still playing is ended first, so its end cannot run later while the view is
            // set aside.
            FinishTween(view);
            view.Hide();
        }
        OnStackChanged();
    }

    /// <summary>
    /// Brings back what the last Stash set aside: its stack goes under the views opened since, its views are shown.
    /// </summary>
    public void StashPop()
    {
        if (_stashes.Count == 0)
        {
            return;
        }
        // Last in, first out: nested Stash calls are undone in reverse order.
        StashEntry entry = _stashes[_stashes.Count - 1];
        _stashes.RemoveAt(_stashes.Count - 1);
        // Views closed or destroyed since the Stash, or already back on the stack through
        // ShowView, are skipped.
        List<BaseView> stack = entry.stack.FindAll(view => view != null && _openViews.Contains(view) && !_stack.Contains(view));
        // They go below the views opened since: stashed A and B with current C give A, B, C.
        _stack.InsertRange(0, stack);
        // Every index may have moved, so every order is set again.
        foreach (BaseView stacked in _stack)
        {
            stacked.SetViewSortingOrder(GetSortingOrder(stacked));
        }
        foreach (BaseView view in entry.views)
        {
            if (view != null && _openViews.Contains(view))
            {
                view.Show();
            }
        }
        OnStackChanged();
    }

    public BaseView GetStackTopView()
    {
        return _stack.Count > 0 ? _stack[_stack.Count - 1] : null;
    }

    public bool IsInStack(BaseView view)
    {
        return view != null && _stack.Contains(view);
    }

    /// <summary>
    /// The views of the stack, bottom first.
    /// </summary>
    public List<BaseView> GetStackViews()
    {
        return new List<BaseView>(_stack);
    }

    #endregion

    #region 界面的生命周期

    private T CreateView<T>() where T : BaseView
    {
        string resName = GetResName(typeof(T));
        GameObject go = GameObjectFactory.Instance.GetGameObject(resName);
        if (go == null)
        {
            Log.Error("ViewManager: no prefab", resName, "for", typeof(T).Name);
            return null;
        }
        go.name = resName;

        T view = go.GetComponent<T>();
        if (view == null)
        {
            view = go.AddComponent<T>();
        }
        // Parented and registered before Init, so Init sees its canvas and GetView<T> already
        // finds it.
        go.transform.SetParent(GetContainer(view.viewParams.viewContainerType), false);
        _views[typeof(T)] = view;

        view.Init();
        // Init may change the container type or move the object, so it goes under the container
        // its type names now.
        Transform container = GetContainer(view.viewParams.viewContainerType);
        if (go.transform.parent != container)
        {
            go.transform.SetParent(container, false);
        }
        // Zero counts as none set, so a view cannot claim order 0 for itself.
        if (view.currentSortingOrder != 0)
        {
            _ownSortingOrders[view] = view.currentSortingOrder;
        }
        return view;
    }

    // The prefab name a view class declares (a const, or a static field in a few), else the class name.
    private static string GetResName(Type type)
    {
        // FlattenHierarchy lets a class without its own UI_RES_NAME use a public one from a base
        // class.
        System.Reflection.FieldInfo field = type.GetField("UI_RES_NAME",
            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
        string resName = field != null ? field.GetValue(null) as string : null;
        if (string.IsNullOrEmpty(resName))
        {
            Log.Warn("ViewManager: no UI_RES_NAME on", type.Name);
            return type.Name;
        }
        return resName;
    }

    private Transform GetContainer(ViewContainerType containerType)
    {
        switch (containerType)
        {
            case ViewContainerType.FRONTUICANVAS:
            default:
                return CanvasFrontContainer;
        }
    }

    // Full windows and dialogs go on the stack; scenes, tips and the unknown overlays do not.
    private static bool IsStackView(BaseView view)
    {
        switch (view.viewParams.viewType)
        {
            case ViewType.MODAL_WINDOW_FULL:
            case ViewType.MODAL_WINDOW_FULL_UNKNOWN:
            case ViewType.MODAL_DIALOG_SMALL:
            case ViewType.MODAL_DIALOG_MIDDLE:
            case ViewType.MODAL_DIALOG_BIG:
            case ViewType.MODAL_DIALOG_FULL:
                return true;
            default:
                return false;
        }
    }

    private int GetSortingOrder(BaseView view)
    {
        int order;
        // An order of its own wins even on the stack, so such a view keeps it at any index.
        if (_ownSortingOrders.TryGetValue(view, out order))
        {
            return order;
        }
        int index = _stack.IndexOf(view);
        if (index >= 0)
        {
            return STACK_SORTING_ORDER + index * STACK_SORTING_STEP;
        }
        return view.viewParams.viewType == ViewType.MODAL_WINDOW_SCENE ? SCENE_SORTING_ORDER : TIPS_SORTING_ORDER;
    }

    // RefreshData, Show, the sorting order, OnEnter, the enter tween, then OnEnterComplete and AddEffectToView.
    private void EnterView(BaseView view, object data)
    {
        // An exit tween still playing is ended first; otherwise its end would hide and deactivate
        // the view just entered.
        FinishTween(view);
        _openViews.Add(view);
        view.gameObject.SetActive(true);
        view.transform.SetAsLastSibling();
        view.RefreshData(data);
        view.Show();
        view.SetViewSortingOrder(GetSortingOrder(view));
        view.OnEnter();
        PlayTween(view, view.viewParams.enterAction, () =>
        {
            view.OnEnterComplete();
            view.AddEffectToView();
        });
    }

    // OnExit, the exit tween (when asked for), then OnExitComplete, Hide and the view's object off.
    private void ExitView(BaseView view, bool withTween)
    {
        // An enter tween still playing is ended first, so OnEnterComplete never comes after
        // OnExit.
        FinishTween(view);
        _openViews.Remove(view);
        view.OnExit();
        PlayTween(view, withTween ? view.viewParams.exitAction : null, () =>
        {
            view.OnExitComplete();
            view.Hide();
            view.gameObject.SetActive(false);
        });
    }

    private void PlayTween(BaseView view, ITweenAction action, Action end)
    {
        if (action == null)
        {
            // With no tween, the end runs now, before this returns.
            end();
            return;
        }
        // Only one end is pending per view; a later PlayTween for the view replaces it.
        _tweenEnds[view] = end;
        action.Execute(view.gameObject, null, () =>
        {
            Action pending;
            // The end runs at most once, because FinishTween or a later PlayTween takes it out or
            // replaces it first.
            if (_tweenEnds.TryGetValue(view, out pending) && ReferenceEquals(pending, end))
            {
                _tweenEnds.Remove(view);
                end();
            }
        });
    }

    // A view entered or exited again before its tween is over: the tween stops and what it led to is done now.
    private void FinishTween(BaseView view)
    {
        Action end;
        if (_tweenEnds.TryGetValue(view, out end))
        {
            _tweenEnds.Remove(view);
            if (view != null)
            {
                view.transform.DOKill();
            }
            end();
        }
    }

    private StashEntry FindStash(BaseView view)
    {
        foreach (StashEntry entry in _stashes)
        {
            if (entry.views.Contains(view))
            {
                return entry;
            }
        }
        return null;
    }

    private bool RemoveFromStashes(BaseView view)
    {
        bool found = false;
        foreach (StashEntry entry in _stashes)
        {
            found |= entry.views.Remove(view);
            entry.stack.Remove(view);
        }
        return found;
    }

    // Drops every record of a view that is destroyed or about to be.
    private void Forget(BaseView view)
    {
        // The keys are collected first, because removing from a Dictionary while enumerating it
        // throws.
        List<Type> keys = new List<Type>();
        foreach (KeyValuePair<Type, BaseView> pair in _views)
        {
            if (ReferenceEquals(pair.Value, view))
            {
                keys.Add(pair.Key);
            }
        }
        foreach (Type key in keys)
        {
            _views.Remove(key);
        }
        // ReferenceEquals, not ==: a destroyed view equals null in Unity but still matches its
        // stored reference.
        _openViews.RemoveAll(v => ReferenceEquals(v, view));
        _stack.RemoveAll(v => ReferenceEquals(v, view));
        foreach (StashEntry entry in _stashes)
        {
            entry.views.RemoveAll(v => ReferenceEquals(v, view));
            entry.stack.RemoveAll(v => ReferenceEquals(v, view));
        }
        _ownSortingOrders.Remove(view);
        _tweenEnds.Remove(view);
        if (ReferenceEquals(_modalLayer, view))
        {
            _modalLayer = null;
        }
    }

    private void OnStackChanged()
    {
        UpdateModalLayer();
        APIGame.eventManager.Dispatcher(EventNotifyType.VIEW_STACK_CHANGED, GetStackTopView());
    }

    // The mask under the dialog on top of the stack; touching it closes the dialog.
    private void UpdateModalLayer()
    {
        // Only a Dialog on top gets the mask; any other top, or an empty stack, hides it.
        Dialog dialog = GetStackTopView() as Dialog;
        if (dialog == null)
        {
            if (_modalLayer != null)
            {
                _modalLayer.gameObject.SetActive(false);
            }
            return;
        }
        if (_modalLayer == null)
        {
            // Made and registered like a view but never entered, so it is shown and hidden by
            // SetActive alone.
            _modalLayer = CreateView<ModalLayer>();
            if (_modalLayer == null)
            {
                return;
            }
        }
        _modalLayer.gameObject.SetActive(true);
        // It shares the dialog's parent, sits just before it among the siblings, and takes one
        // sorting order below it. A dialog at 120 puts the mask at 119, above the view at 110.
        _modalLayer.transform.SetParent(dialog.transform.parent, false);
        _modalLayer.transform.SetAsLastSibling();
        dialog.transform.SetAsLastSibling();
        _modalLayer.SetViewSortingOrder(dialog.currentSortingOrder - 1);
    }

    #endregion
}
