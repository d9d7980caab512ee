/*
 * Drives the screen for one tower-trial chapter. TowerLevelView builds six site slots by cloning a
 * cell template. RefreshData stores the chapter id and sets the header, and it must come before
 * OnEnter, because Refresh reads dashboard.chapters[chapterId]. Refresh uses CELL_ARR to choose
 * which slots show the chapter's sites and lets each TowerLevelCellView pick its sprite and click
 * action from the site's status and the player's membership. The view also loads the chapter's
 * chest object, offers reset while a battle is running, and shows a TowerLevelHeroLocker popup
 * with a finished site's three mercenaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Random = System.Random;

/// <summary>
/// One site button on the chapter screen. Init must run first to bind the child objects, and
/// posIndex (the slot number) selects the slot-specific gem sprite.
/// </summary>
public class TowerLevelCellView : MonoBehaviour
{
    private GameObject up;
    private Image img;
    private GameObject halo;
    private ActorTrialChapterVO vo;
    private int index;
    private int posIndex;

    public void Init(int _posIndex)
    {
        posIndex = _posIndex;
        UIComponents components = GetComponent<UIComponents>();
        up = components.objs[0];
        halo = components.objs[1];
        img = components.images[0];
    }

    /// <summary>
    /// Picks one of four states for site _index, with sites taken in the collection's enumeration
    /// order. For statuses [FINISHED, NOT_FINISHED, NOT_FINISHED]: site 0 uses gem C and shows
    /// heroes on click. Site 1 has no earlier unfinished site, so it becomes the current target:
    /// gem A, raised, haloed, starting combat. Site 2 has an unfinished site before it, so members
    /// get gem D and non-members get gem B.
    /// </summary>
    public void Refresh(ActorTrialChapterVO _vo, int _index)
    {
        vo = _vo;
        index = _index;
        ActorTrialSiteVO site = _vo.sites.ElementAt(_index).Value;

        if (site.status == (int) TrialSiteStatus.FINISHED)
        {
            UIUtils.SetSprite(img, "towerGemC" + posIndex);
            (up.transform as RectTransform).anchoredPosition = Vector2.zero;
            halo.SetActive(false);
            UIEventTrigger.Get(img).onClick = ClickShowHero;
        }
        else
        {
            bool memberOpenType = false;
            // Scans every earlier site. Any one still NOT_FINISHED means this site comes after the
            // current target and is open only to members.
            for (int i = 0; i < _index; i++)
            {
                ActorTrialSiteVO lastSite = _vo.sites.ElementAt(i).Value;
                if (lastSite.status == (int)TrialSiteStatus.NOT_FINISHED)
                {
                    memberOpenType = true;
                    break;
                }
            }

            if (memberOpenType)
            {
                if (GameUtil.CheckMemberShip(MembershipParams.RUMBLE_TOWER))
                {
                    UIUtils.SetSprite(img, "towerGemD" + posIndex);
                    UIEventTrigger.Get(img).onClick = MemberClickCombat;
                }
                else
                {
                    UIUtils.SetSprite(img, "towerGemB" + posIndex);
                    UIEventTrigger.Get(img).onClick = ClickClose;
                }
                (up.transform as RectTransform).anchoredPosition = Vector2.zero;
                halo.SetActive(false);
            }
            else
            {
                UIUtils.SetSprite(img, "towerGemA" + posIndex);
                (up.transform as RectTransform).anchoredPosition = new Vector2(0, 34);
                halo.SetActive(true);
                UIEventTrigger.Get(img).onClick = ClickCombat;
            }
        }
    }

    private void ClickCombat(GameObject _go)
    {
        // Starts combat for the chapter without a site index, unlike MemberClickCombat, which
        // passes the site index.
        APIGame.viewModelManager.trialViewModel.StartCombat(vo.chapterId);
    }
    
    private void MemberClickCombat(GameObject _go)
    {
        // Membership is checked again on click because it may have lapsed since the cell was
        // drawn. The cell is then redrawn, which switches it to the locked gem, and the player is
        // told why.
        if (!GameUtil.CheckMemberShip(MembershipParams.RUMBLE_TOWER))
        {
            Refresh(vo, index);
            Toast.Show(APIGame.LOC_TEXT("SHOP_SUBSCRIPTION_22"), 2.0f);
            return;
        }
        APIGame.viewModelManager.trialViewModel.StartCombat(vo.chapterId, index);
        superFunction.SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "TOWER_MEMBERSHIP_OPEN_LOCK_FORMATION"); //自动开启会员cell
    }     
    
    private void ClickShowHero(GameObject _go)
    {
        APIGame.viewManager.GetView<TowerLevelView>().ShowLockHero(index);
    }

    /// <summary>
    /// Non-members clicking a site beyond the current one get a dialog whose OK button opens the
    /// subscription view for this tower.
    /// </summary>
    private void ClickClose(GameObject _go)
    {
        string toDoBtn = APIGame.LOC_TEXT_N("BUTTON_011");
        string closeBtn = APIGame.LOC_TEXT_N("BUTTON_007");
        string desc = APIGame.LOC_TEXT_N("TRIAL_010");
        TipContent tip = TipContent.CreateTodoTip(desc, toDoBtn, closeBtn).SetTextStyle(UITextStyleType.ORANGE_2);
        SmallWindowView.Show(tip, type =>
        {
            if (type == AlertDialog.OK)
            {
                APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.RUMBLE_TOWER);
            }
        });
    }
}

/// <summary>
/// Popup showing three mercenary portraits with rarity frames. It hides itself on the next mouse
/// press reported by ClickMask.
/// </summary>
public class TowerLevelHeroLocker : MonoBehaviour
{
    private Image[] body;
    private Image[] frame;
    
    public void Init()
    {
        UIComponents components = GetComponent<UIComponents>();
        body = new Image[3];
        frame = new Image[3];
        // Images 0 to 2 are portraits and 3 to 5 are their frames, so the prefab needs at least
        // six images in that order.
        for (int i = 0; i < 3; i++)
        {
            body[i] = components.images[i];
            frame[i] = components.images[i + 3];
        }
    }

    /// <summary>
    /// Reads exactly the first three ids, so _mercenaries must hold at least three. The frame
    /// sprite name comes from rarity, for example rarity 4 gives hero_card_border_4.
    /// </summary>
    public void Show(int[] _mercenaries)
    {
        for (int i = 0; i < 3; i++)
        {
            Mercenary mercenary = DataHelper.GetMercenary(_mercenaries[i]);
            UIUtils.SetSprite(body[i], mercenary.resource.icon);
            UIUtils.SetSprite(frame[i], string.Format("hero_card_border_{0}", mercenary.rarity));
        }
    }

    private void Update()
    {
        // Any mouse press while the popup is active closes it, including the press on another
        // site.
        if (ClickMask.Instance.mouseState == ClickMask.MouseState.GET_MOUSE_BUTTON_DOWN)
        {
            gameObject.SetActive(false); 
        }
    }
}

public class TowerLevelView : FullScreenWindowView
{
    public const string UI_RES_NAME = "TowerLevelPanel";

    /// <summary>
    /// Maps a chapter's site count to the slots that show its sites, in site order. For example, 3
    /// sites use slots 2, 1 and 5, so site 0 appears in container 2. Only counts 2 to 4 have a
    /// layout; entries 0 and 1 are null.
    /// </summary>
    private static readonly int[][] CELL_ARR = new int[][]{null, null, new int[]{2,3}, new int[]{2,1,5}, new int[]{2,0,1,3} }; 

    private GameObject[] containers;
    private Image[] imgs;
    private TowerLevelCellView[] cells;
    private TowerLevelHeroLocker heroLocker;

    private int chapterId;

    private GameObject chestContainer;

    private GameObject chest;

    private Button resetBt;

    private Button ruleBt;
    
    private UIButton addButton;
    private string headText;

    private GameObject chestLight;
    private GameObject chestClick;

    private Text descText;

    private Camera rttCamera;

    public override void Init()
    {
        base.Init();

        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        containers = new GameObject[6];
        imgs = new Image[6];
        cells = new TowerLevelCellView[6];

        // objs[6] is the cell template. Slot 0 uses it directly and slots 1 to 5 get clones, so
        // each of the six containers holds exactly one cell.
        GameObject cell = uiComponents.objs[6];
        for (int i = 0; i < 6; i++)
        {
            containers[i] = uiComponents.objs[i];
            imgs[i] = uiComponents.images[i];
            GameObject go;
            if (i == 0)
            {
                go = cell;
            }
            else
            {
                go = Instantiate(cell);
            }
            
            // Passing false keeps the cell's local position and scale, so it sits at the
            // container's origin.
            go.transform.SetParent(containers[i].transform, false);
            cells[i] = go.AddComponent<TowerLevelCellView>();
            cells[i].Init(i);
        }
        heroLocker = uiComponents.objs[7].AddComponent<TowerLevelHeroLocker>();
        heroLocker.Init();

        chestContainer = uiComponents.objs[9];

        chestLight = uiComponents.objs[10];

        chestClick = uiComponents.objs[11];
        
        // This is subscribed once in Init rather than in AddListener, so it stays attached across
        // AddListener and RemoveListener cycles.
        APIGame.viewModelManager.trialViewModel.ChangeHandler += Refresh;
        
        resetBt = uiComponents.buttons[0];
        UIEventTrigger.Get(resetBt).onClick = Reset;

        ruleBt = uiComponents.buttons[1];
        UIEventTrigger.Get(ruleBt).onClick = ShowRule;

        addButton = uiComponents.buttons[2] as UIButton;

        descText = uiComponents.texts[0];
        Text rankText = uiComponents.texts[1];
        rankText.text = APIGame.LOC_TEXT("TRIAL_LEVEL_003");

        rttCamera = uiComponents.objs[12].GetComponent<Camera>();
        // The render camera's aspect is fixed at 1:1 instead of following the screen.
        rttCamera.aspect = 1.0f;

        // When this view returns to the top of the view stack, the stored chapter header is sent
        // again. Without this, the header would keep the text set by whichever view was on top
        // before.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, (stackTopView) =>
        {
            if (stackTopView as BaseView == this)
            {
                if (!string.IsNullOrEmpty(headText))
                {
                    APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, headText);
                }
            }
        });
        
        // While a membership payment is in progress, the flag greys out the add-membership button;
        // OnMembershipChange re-enables it.
        superFunction.SuperFunction.Instance.AddEventListener<bool>(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", MembershipPurchaseCancel);
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // data must be a boxed int chapter id. The header number is that id's position among the
        // ascending chapter keys, plus one.
        chapterId = (int)data;
        int index = -1;
        List<int> keyList =APIGame.viewModelManager.trialViewModel.dashboard.chapters.Keys.ToList();
        // For example, keys {12, 5, 30} sort to [5, 12, 30]. Chapter 12 is at index 1, so the
        // header reads chapter 2. An id that is not found leaves index at -1, which gives 0.
        keyList.Sort((x, y) => x.CompareTo(y));
        for (int i = 0; i < APIGame.viewModelManager.trialViewModel.dashboard.chapters.Count; i++)
        {
            if (keyList[i] == chapterId)
            {
                index = i;
                break;
            }
        }

        headText =  APIGame.LOC_TEXT("TRIAL_LEVEL_001",index+1);

        Trial trial = DataHelper.GetTrial(chapterId);
        descText.text = APIGame.LOC_TEXT("TRIAL_LEVEL_002", trial.level);

        APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, headText);
    }

    /// <summary>
    /// AddListener and RemoveListener subscribe and unsubscribe the same three handlers, so they
    /// must stay paired.
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(addButton).onClick = AddMemberShipButton;
        APIGame.viewModelManager.trialViewModel.OnMembershipChange += OnMembershipChange;
        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, FomationOver);
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(addButton).onClick = null;
        APIGame.viewModelManager.trialViewModel.OnMembershipChange -= OnMembershipChange;
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, FomationOver);
    }

    /// <summary>
    /// After membership changes, the button is enabled again and Refresh decides whether it is
    /// shown at all.
    /// </summary>
    private void OnMembershipChange()
    {
        UIUtils.SetButtonGray(addButton, false);
        Refresh();
    }

    private void AddMemberShipButton(GameObject obj)
    {
        APIGame.viewManager.ShowView<SubscriptionView>(MembershipParams.RUMBLE_TOWER);
    }

    private void MembershipPurchaseCancel(int _index,bool disable)
    {
        UIUtils.SetButtonGray(addButton, disable);
    }

    /// <summary>
    /// When formation setup finishes, a loading view is opened; combat with that formation starts
    /// only when loading completes.
    /// </summary>
    private void FomationOver(object _vo)
    {
          FormationVO vo = _vo as FormationVO;
          
    		UnityEvent loadCompleteEvent = new UnityEvent();
    		UnityAction action = () =>
    		{
                APIGame.viewModelManager.trialViewModel.StartCombat(_vo as FormationVO);
    		};
    		loadCompleteEvent.AddListener(action);
    		APIGame.viewManager.ShowView<LoadingView>(loadCompleteEvent);

    }


    public override void OnEnter()
    {
        base.OnEnter();
        Refresh();
    }

    /// <summary>
    /// Called on enter, on every trial view-model change and on membership change. chapterId must
    /// already be set and present in the dashboard.
    /// </summary>
    private void Refresh()
    {
        ActorTrialChapterVO chapterVo = APIGame.viewModelManager.trialViewModel.dashboard.chapters[chapterId];
        int[] arr = CELL_ARR[chapterVo.sites.Count];
        // All six slot images are hidden first, so slots left over from a chapter with more sites
        // do not stay visible.
        for (int i = 0; i < 6; i++)
        {
            imgs[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < arr.Length; i++)
        {
            imgs[arr[i]].gameObject.SetActive(true);
            // Slot arr[i] displays site i; ShowLockHero repeats this mapping to place the popup
            // over the same slot.
            cells[arr[i]].Refresh(chapterVo, i);
        }

        heroLocker.gameObject.SetActive(false);

        Trial trial = DataHelper.GetTrial(chapterVo.chapterId);
        Chest chestSds = DataHelper.GetChest(trial.chestCode);
        
        // The previous chest object is destroyed before a new one is requested, so repeated
        // refreshes do not stack chest models.
        if (chest != null)
        {
            Destroy(chest);
        }
        // The chest object arrives through the GetChestGo callback, so chest may still be the
        // destroyed or old reference until that callback runs.
        gameObjectFactory.GameObjectFactory.Instance.GetGameObject(chestSds.resource.animation, GetChestGo);
        // A non-null dashboard chest means a reward is waiting. Clicking then opens it; otherwise
        // clicking shows the chest preview.
        if (APIGame.viewModelManager.trialViewModel.dashboard.chest != null)
        {
            UIEventTrigger.Get(chestClick).onClick = ClickChest;
            chestLight.SetActive(true);
        }
        else
        {
            UIEventTrigger.Get(chestClick).onClick = ClickChestClose;
            chestLight.SetActive(false);
        }

        // Reset appears only while this chapter is the one in battle and no chest is waiting.
        if (!(APIGame.viewModelManager.trialViewModel.dashboard.battleChapterId == chapterId &&
              APIGame.viewModelManager.trialViewModel.dashboard.chest == null))
        {
            resetBt.gameObject.SetActive(false);
        }
        else
        {
            resetBt.gameObject.SetActive(true);
        }
        
        if (GameUtil.CheckMemberShip(MembershipParams.RUMBLE_TOWER))
        {
            addButton.gameObject.SetActive(false);
        }
        else
        {
            addButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Places the loaded chest under its container on the TowerChest layer and sets its animator to
    /// unlocked if a reward is waiting.
    /// </summary>
    private void GetChestGo(GameObject _go)
    {
        chest = _go;
        publicTools.PublicTools.SetLayer(chest, LayerMask.NameToLayer("TowerChest"));
        chest.transform.SetParent(chestContainer.transform, false);
        if (APIGame.viewModelManager.trialViewModel.dashboard.chest != null)
        {
            chest.GetComponent<Animator>().SetBool("unlocked", true);
        }
    }

    /// <summary>
    /// Shows the unlocked chest state again whenever the view is shown, if the chest object exists
    /// and a reward is still waiting.
    /// </summary>
    public override void Show()
    {
        base.Show();
        if (chest != null && APIGame.viewModelManager.trialViewModel.dashboard.chest != null)
        {
            chest.GetComponent<Animator>().SetBool("unlocked", true);
        }
    }

    public override void OnExitComplete()
    {
        base.OnExitComplete();
        ExitReal();
    }

    /// <summary>
    /// The chest object is destroyed only after the exit finishes.
    /// </summary>
    private void ExitReal()
    {
        Destroy(chest);
    }

    private void ClickChestClose(GameObject _go)
    {
        Trial trial = DataHelper.GetTrial(chapterId);
        Chest chestSds = DataHelper.GetChest(trial.chestCode);
        ActorPredefinedChestVO vo;
        // Preview data is keyed by the chapter id as a string; nothing opens when there is no
        // entry.
        APIGame.viewModelManager.trialViewModel.dashboard.predefinedChests.TryGetValue(chapterId.ToString(), out vo);
        if (vo!=null)
        {
            APIGame.viewManager.ShowView<PredefinedChestView>(vo);
        }
    }

    private void ClickChest(GameObject _go)
    {
        ActorTrialChapterVO vo = APIGame.viewModelManager.trialViewModel.dashboard.chapters[chapterId];
        Trial trial = DataHelper.GetTrial(vo.chapterId);
        Chest chestSDS = DataHelper.GetChest(trial.chestCode);
        // The chest data is built before the request, and its contents are filled in once the
        // reply arrives.
        ChestVO chestVO = ChestVO.Initialize(GameData.actor.mercenaries);
        ServiceResponseHandler responseHandler = _response =>
        {
            HUDView.Remove();
            ClickChestOver(_response, chestVO, chestSDS.resource.animation);
            APIGame.ddnaManager.SendUserAction("trial", "openchest",vo.chapterId.ToString());
        };
        HUDView.Show();
        GameService.OpenTrialChest(responseHandler);
    }

    /// <summary>
    /// Fills the chest data from the dashboard chest, then registers a one-shot listener so that
    /// closing the open-chest view hands the reply's new dashboard to TowerView.ReturnToView. The
    /// stack is popped back to TowerView before the open-chest view is shown on top of it.
    /// </summary>
    private void ClickChestOver(ServiceResponse _response, ChestVO _chest, string _animation)
    {
        if (GameUtil.CheckResponse(_response, true, true))
        {
            _chest.Update(_animation, APIGame.viewModelManager.trialViewModel.dashboard.chest);
            ActorTrialDashboard dashboard = (_response.message as Result<ActorTrialDashboard>).result;

            superFunction.SuperFunction.SuperFunctionCallBack0 callback = _index => {  APIGame.viewManager.GetView<TowerView>().ReturnToView(dashboard);  };
            superFunction.SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "openChestCloseEvent", callback);
            APIGame.viewManager.PopViewUntil<TowerView>();
            APIGame.viewManager.ShowView<OpenChestView>(_chest);
        }
    }

    /// <summary>
    /// Places the popup over the slot that shows site _index, matching its world position and
    /// scale, and fills it with that site's mercenaries.
    /// </summary>
    public void ShowLockHero(int _index)
    {
        ActorTrialChapterVO vo = APIGame.viewModelManager.trialViewModel.dashboard.chapters[chapterId];
        int[] arr = CELL_ARR[vo.sites.Count];
        heroLocker.gameObject.SetActive(true);
        heroLocker.transform.position = containers[arr[_index]].transform.position;
        heroLocker.transform.localScale = containers[arr[_index]].transform.localScale;
        heroLocker.Show(vo.sites.ElementAt(_index).Value.mercenaries);
    }

    /// <summary>
    /// After confirmation, sends a cancel request for this chapter's trial with the loading overlay
    /// shown. ResetOver removes the overlay and passes the returned chapter to the view model.
    /// </summary>
    private void Reset(GameObject _go)
    {
        TipContent content = TipContent.CreateTodoTip(APIGame.LOC_TEXT("TRIAL_008"), APIGame.LOC_TEXT("BUTTON_011"),
            APIGame.LOC_TEXT("BUTTON_007"));
        Action<AlertDialog> action = _diag =>
        {
            if (_diag == AlertDialog.OK)
            {
                
                HUDView.Show();
                APIGame.ddnaManager.SendUserAction("trial", "reset",chapterId.ToString());
                GameService.CancelTrialChallenge(chapterId, ResetOver);
            }
        };
        SmallWindowView.Show(content, action);
    }

    private void ResetOver(ServiceResponse _response)
    {
        HUDView.Remove();
        if (GameUtil.CheckResponse(_response, true, true))
        {
            ActorTrialChapterVO vo = (_response.message as Result<TrialCancelResult>).result.chapter;
            APIGame.viewModelManager.trialViewModel.CancelTrial(vo);
        }
    }

    /// <summary>
    /// The rule text is shown by the CheckInModule's rule popup.
    /// </summary>
    private void ShowRule(GameObject _go)
    {
        string content = APIGame.LOC_TEXT_N("RULE_TRIAL_LEVEL");
        APIGame.moduleManager.DispaterEventToModule("CheckInModule", "checkInRuleModule_show", content);
    }
}
