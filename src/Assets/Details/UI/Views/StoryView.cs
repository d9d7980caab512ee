/*
 * Shows one story chapter at a time: its site icons, its star progress bar and three chapter
 * chests, with left and right paging that slides between reusable chapter layouts. Init and
 * InitComponent bind the fixed UI slots and fill each layout with 15 site icons; RefreshData then
 * builds the chapter list, picks the page in UpdateScrollView and creates the chests.
 * _currentChapterVo is the shared state: paging, the view model's site events and chest opening
 * all replace or edit it, and the star and chest refresh reads it. A chapter at list index n is
 * drawn in layout n modulo the layout count, so layouts are reused cyclically. AddListener and
 * RemoveListener subscribe and unsubscribe the same handlers in pairs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using superTween;

//路线下的某章节视口
public class StoryView : FullScreenWindowView
{
    public const string UI_RES_NAME = "StoryPanel";
    private StoryViewModel _viewModel;
    //当前显示章节下标
    private int _nowIndex;
    /// <summary>
    /// Chapters in display order; _nowIndex indexes this list and is not a chapter id.
    /// </summary>
    private List<ChapterVO> _chapterVos;
    //选中的关卡icon
    private GameObject _selectedSite;
    /// <summary>
    /// Set together with _selectedSite by OpenSiteDetail; RefreshCorrentChpater does nothing unless
    /// both are set.
    /// </summary>
    private SiteVO _selectedSiteVo;

    /// <summary>
    /// Cached _chapterVos.Count, set in UpdateScrollView; the pager buttons and right paging
    /// compare _nowIndex against it.
    /// </summary>
    private int _chapterCount;

    //章节的布局预制
    private GameObject[] _chapterPrefabs;
    //已开启的章节数量
    private int _openChapterCount;
    //左右翻页按钮
    private Button _rightButton;
    private Button _leftButton;
    #region 宝箱些变量

    /// <summary>
    /// Chest holders; CreateChest adds them to _chapterChestList in this order, so list index i
    /// matches _boxLights[i], _chestImages[i] and campaignChests[i].
    /// </summary>
    private ChapterChest _chapterChestObj1;
    private ChapterChest _chapterChestObj2;
    private ChapterChest _chapterChestObj3;
    //进度条
    private Slider _starSlider;
    private UIText _currentStarNumText;
    #endregion
    //当前章节数据
    private ChapterVO _currentChapterVo;
    /// <summary>
    /// Empty until the first CreateChest; once filled, later CreateChest calls only refresh instead
    /// of rebuilding.
    /// </summary>
    private List<ChapterChest> _chapterChestList = new List<ChapterChest>();
    //当前章节的获取星星数量
    private int _currentChapterStarNum;
    //当前章节的 可获取星星总数 
    private int _currentChapterMaxStarNUm;

    /// <summary>
    /// Layout currently shown, set by UpdateScrollView and RefreshChapter; site updates from view
    /// model events write into its objs.
    /// </summary>
    private GameObject CurrentChapter;//当前页面的Site集合
    /// <summary>
    /// Its anchoredPosition x is tweened during paging and reset to 0 when each slide ends.
    /// </summary>
    private RectTransform container;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
        InitComponent();
        _viewModel = APIGame.viewModelManager.storyViewModel;
        // Read only here, so the paging limit in OnClickRight stays fixed for the life of the
        // view.
        _openChapterCount = _viewModel.GetOpenChapterCount();
        // Whenever the view stack changes and this view ends up on top, the header text is
        // switched to the story header.
        APIGame.eventManager.Register(EventNotifyType.VIEW_STACK_CHANGED, stackTopView =>
        {
            if (stackTopView as BaseView == this)
            {
                APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED, APIGame.LOC_TEXT("HEADER_TEXT_002"));
            }
        });
    }

    /// <summary>
    /// A single effect object, reparented under whichever status-0 site SetLevelInfo handles last,
    /// so at most one site shows it.
    /// </summary>
    private GameObject _newSiteOpenEffect;
    private GameObject _bottomChest;
    private List<GameObject> _boxLights;
    private List<GameObject> _chestImages;

    private void InitComponent()
    {
        // Relies on fixed slots: buttons 0 and 1 are right and left; objs 0-2 hold chests, 3 is
        // the site icon prefab, 4 lists the chapter layouts, 5 is the sliding container, 6 the
        // new-site effect, 7 the bottom chest, 8-10 box lights and 11-13 chest images.
        _rightButton = uiComponents.buttons[0];
        _leftButton = uiComponents.buttons[1];
        _chapterPrefabs = uiComponents.objs[4].GetComponent<UIComponents>().objs;
        var iconPrefab = uiComponents.objs[3];
        var siteName = "site{0}";
        var siteObjName = "SiteObj{0}";
        // Each layout must have children site0 to site14 and at least 15 objs slots; a missing
        // siteN child makes the .gameObject access throw.
        for (int j = 0; j < _chapterPrefabs.Length; j++)
        {
            var chapter = _chapterPrefabs[j];
            var ui = chapter.GetComponent<UIComponents>();
            for (int i = 0; i < 15; i++)
            {
                var site = chapter.transform.Find(string.Format(siteName, i)).gameObject;
                var siteObj = GameObject.Instantiate(iconPrefab) as GameObject;
                siteObj.name = string.Format(siteObjName, i);
                // worldPositionStays false keeps the icon's prefab-local layout under its site
                // anchor.
                siteObj.transform.SetParent(site.transform, false);
                ui.objs[i] = siteObj;
            }
        }
        container = uiComponents.objs[5].transform as RectTransform;
        _starSlider = uiComponents.sliders[0];
        _currentStarNumText = uiComponents.texts[0] as UIText;
        _chapterChestObj1 = uiComponents.objs[0].AddComponent<ChapterChest>();
        _chapterChestObj2 = uiComponents.objs[1].AddComponent<ChapterChest>();
        _chapterChestObj3 = uiComponents.objs[2].AddComponent<ChapterChest>();
        _newSiteOpenEffect = uiComponents.objs[6];
        _bottomChest = uiComponents.objs[7];
        _boxLights = new List<GameObject>(3)
        {
            uiComponents.objs[8],
            uiComponents.objs[9],
            uiComponents.objs[10]
        };
        _chestImages = new List<GameObject>(3)
        {
            uiComponents.objs[11],
            uiComponents.objs[12],
            uiComponents.objs[13]
        };
    }

    public void OpenSiteTipMask(GameFunction _gf)
    {
        // Opens the site tip view with the given function paired with false.
        APIGame.viewManager.ShowView<SiteTipView>(new Tuple<GameFunction, bool>(_gf, false));
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // The chapter list is rebuilt from the view model on every refresh.
        _chapterVos = _viewModel.InitializeChapters(1);
        // All box lights start hidden; SetCurrentChapterChestStatus turns on only those for
        // unlocked chests.
        foreach (var item in _boxLights)
        {
            item.SetActive(false);
        }

        // data, when given, is a chapter id to open, unboxed as int; null opens the default page.
        if (data == null)
        {
            UpdateScrollView();
        }
        else
        {
            UpdateScrollView((int)data);
        }
        // Must follow UpdateScrollView, which sets _currentChapterVo.
        CreateChest(_currentChapterVo);
    }

    public override void Show()
    {
        base.Show();
        // Reads _currentChapterVo, so RefreshData has to have run before the first Show.
        RefreshCurrentChapterStarNumAndChestStatus();
    }

    //创建宝箱
    private void CreateChest(ChapterVO chapterVo)
    {
        
        // Needs at least three campaign chests, taken in order for the three chest holders.
        List<CampaignChest> campaignChests = chapterVo.campaignChests;
        // Chests are built once; later calls only rebind and restyle them for the current chapter.
        if (_chapterChestList.Count != 0)
        {
            RefreshCurrentChapterStarNumAndChestStatus();
            return;
        }
        _chapterChestList.Add(_chapterChestObj1);
        _chapterChestList.Add(_chapterChestObj2);
        _chapterChestList.Add(_chapterChestObj3);
        // Only the last chest gets a callback, so the star and chest status refresh runs once,
        // after its creation animation finishes.
        for (int i = 0; i < _chapterChestList.Count; i++)
        {
            _chapterChestList[i].Initialize();
            _chapterChestList[i].campaignChest = campaignChests[i];
            Chest chest = DataHelper.GetChest(campaignChests[i].chestCode);
            _chapterChestList[i].chestData = chest;
            //最后一个宝箱动画播放完毕以后刷新
            if (i == _chapterChestList.Count - 1)
            {
                _chapterChestList[2].CreateChest(chest.resource.animation, RefreshCurrentChapterStarNumAndChestStatus);
            }
            else
            {
                _chapterChestList[i].CreateChest(chest.resource.animation, null);
            }
                
            _chapterChestList[i].UpdateChapterChest();
            // Every chest routes clicks to OnClickChest, which reads the clicked object's
            // ChapterChest.
            UIEventTrigger.Get(_chapterChestList[i]).onClick = this.OnClickChest;
            
        }
    }

    private void UpdateScrollView(int _chapterID = -1)
    {
        _chapterCount = _chapterVos.Count;
        // Default page is the second-to-last chapter; with 5 chapters _nowIndex becomes 3.
        if (_chapterID == -1) _nowIndex = _chapterCount - 2;
        else
        {
            _nowIndex = -1;
            for (int i = 0; i < _chapterVos.Count; i++)
            {
                if (_chapterVos[i].chapterId == _chapterID)
                {
                    _nowIndex = i;
                    break;
                }
            }
            // An id not found in the list falls back to the last chapter.
            if (_nowIndex == -1)
            {
                _nowIndex = _chapterCount - 1;
            }
        }
        // When the page has chapters on both sides and shares its status with the previous
        // chapter, it moves one further; with 5 chapters, index 3 becomes 4. The bounds check
        // keeps the increment inside the list.
        if (_chapterCount > 2 && _nowIndex > 0 && _nowIndex + 1 < _chapterCount)
            if (_chapterVos[_nowIndex].status == _chapterVos[_nowIndex - 1].status)//跳转到第二个
                _nowIndex++;
        _currentChapterVo = _chapterVos[_nowIndex];
        // With 2 layouts, index 3 uses layout 1; only that layout is left active.
        int modIndex = _nowIndex % _chapterPrefabs.Length;
        for (int i = 0; i < _chapterPrefabs.Length; i++)
        {
            if (modIndex == i)
            {
                _chapterPrefabs[i].SetActive(true);
            }
            else
            {
                _chapterPrefabs[i].SetActive(false);
            }
        }

        GameObject currentChapter = _chapterPrefabs[modIndex];
        CurrentChapter = currentChapter;
        RefreshChapter(_nowIndex);
        CheckPagerButtons();
	}

    /// <summary>
    /// Fills title, chapter sn and sites in the layout for this index; it does not change which
    /// layouts are active, callers do that.
    /// </summary>
    private void RefreshChapter(int _tmpIndex)
    {
        ChapterVO chapterVo = _chapterVos[_tmpIndex];
        int modIndex = _tmpIndex % _chapterPrefabs.Length;
        GameObject currentChapter = _chapterPrefabs[modIndex];
        CurrentChapter = currentChapter;
        var ui = currentChapter.GetComponent<UIComponents>();
        var tileText = ui.texts[0] as Text;
        var numText = ui.texts[1] as Text;
        tileText.text = APIGame.LOC_TEXT("SITE_TEXT_15");
        numText.text = chapterVo.sn.ToString();
        UpdateSites(ui.objs, chapterVo.siteVoes);
    }

    private void CheckPagerButtons()
    {
        // Left shows only past the first page, right only before the last.
        _leftButton.gameObject.SetActive(_nowIndex > 0);
        _rightButton.gameObject.SetActive(_nowIndex + 1 < _chapterCount);
    }

    private void OnClickRight(GameObject go)
    {
        // Paging is capped by the open chapter count: with 3 open, index 2 may move to 3, index 3
        // gets the locked toast.
        if (_nowIndex + 1 <= _openChapterCount)
        {
            if (_nowIndex + 1 >= _chapterCount)
            {
                Toast.Show(APIGame.LOC_TEXT("SITE_TEXT_17"), 2, UITextStyleType.CYAN_YELLOW);
            }
            else
            {
                // The outgoing layout is captured before the index changes so the slide's end
                // callback can hide it.
                GameObject now = _chapterPrefabs[_nowIndex % _chapterPrefabs.Length];
                _nowIndex++;

                RefreshChapter(_nowIndex);

                GameObject next = _chapterPrefabs[_nowIndex % _chapterPrefabs.Length];
                next.SetActive(true);
                // The incoming layout goes after the outgoing one in the container's child order.
                next.transform.SetAsLastSibling();

                // Slides the container from 0 to minus the outgoing page width over 0.4 seconds;
                // the end callback hides the old page and snaps the container back to 0.
                float targetPos = -(now.transform as RectTransform).rect.width;
                System.Action end = () =>
                {
                    now.SetActive(false);
                    ChangeContainerPos(0f);
                    superGraphicRaycast.SuperGraphicRaycast.SetIsOpen(true, "StoryViewMove");
                };
                superTween.SuperTween.Instance.To(0, targetPos, 0.4f, ChangeContainerPos, end);
                // Raycasts are disabled under the StoryViewMove key for the slide and re-enabled
                // by the end callback, blocking clicks mid-animation.
                superGraphicRaycast.SuperGraphicRaycast.SetIsOpen(false, "StoryViewMove");
                _currentChapterVo = _chapterVos[_nowIndex];
                if(_currentChapterVo != null)
                {
                    // Star progress and chests follow the new page straight away, while the slide
                    // is still running.
                    RefreshCurrentChapterStarNumAndChestStatus();
                }   
                CheckPagerButtons();
            }
        }
        else
        {
            Toast.Show(APIGame.LOC_TEXT("SITE_TEXT_18"), 2, UITextStyleType.CYAN_YELLOW);
        }
    }

    /// <summary>
    /// Has no bounds check of its own; it relies on CheckPagerButtons hiding the left button at
    /// index 0.
    /// </summary>
    private void OnClickLeft(GameObject go = null)
    {
        GameObject now = _chapterPrefabs[_nowIndex % _chapterPrefabs.Length];
        _nowIndex--;
        RefreshChapter(_nowIndex);
        GameObject prev = _chapterPrefabs[_nowIndex % _chapterPrefabs.Length];
        prev.SetActive(true);
        // The previous layout goes first, and the container jumps to minus the width before
        // tweening back to 0.
        prev.transform.SetAsFirstSibling();

        float targetPos = -(now.transform as RectTransform).rect.width;
        ChangeContainerPos(targetPos);
        System.Action end = () =>
        {
            now.SetActive(false);
            ChangeContainerPos(0f);
            superGraphicRaycast.SuperGraphicRaycast.SetIsOpen(true, "StoryViewMove");
        };
        superTween.SuperTween.Instance.To(targetPos, 0, 0.4f, ChangeContainerPos, end);
        superGraphicRaycast.SuperGraphicRaycast.SetIsOpen(false, "StoryViewMove");

        _currentChapterVo = _chapterVos[_nowIndex];
        if(_currentChapterVo != null)
        {
            RefreshCurrentChapterStarNumAndChestStatus();
        }
        CheckPagerButtons();
    }

    private void ChangeContainerPos(float _value)
    {
        // Only x changes; y is kept.
        this.container.anchoredPosition = new Vector2(_value, this.container.anchoredPosition.y);
    }

    private void UpdateSites(GameObject[] sites, List<SiteVO> siteVos)
    {
        // Pairs slots with site data in order and stops at the shorter list; slots beyond the data
        // keep whatever they showed before.
        var len = siteVos.Count;
        int i = 0;
        foreach (var site in sites)
        {
            if (i >= len)
            {
                break;
            }
            SetLevelInfo(site, siteVos[i]);
            i++;
        }
    }

    private void SetLevelInfo(GameObject site,SiteVO siteVo)
    {
        // SiteObj is added and wired to OpenSiteDetail on first use only, so later calls just
        // update its data.
        SiteObj siteObj = site.GetComponent<SiteObj>();
        if(siteObj == null)
        {
            siteObj = site.AddComponent<SiteObj>();
            siteObj.Initialize();
            siteObj.ClickCallback = this.OpenSiteDetail;
        }

        siteObj.UpdateSiteObj(siteVo);

        
        // For a status-0 site, the first child of newOpen is hidden and the shared effect is moved
        // in as second child, centred.
        if (siteVo.status == 0)
        {
            
            siteObj.newOpen.transform.GetChild(0).gameObject.SetActive(false);
            _newSiteOpenEffect.transform.SetParent(siteObj.newOpen.transform,false);
            _newSiteOpenEffect.transform.SetSiblingIndex(1);
            _newSiteOpenEffect.gameObject.SetActive(true);
            
            _newSiteOpenEffect.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        }
    }

    private void OpenSiteDetail(GameObject site, SiteVO siteVo)
    {
        // Remembered so RefreshCorrentChpater can redraw this site after its status changes.
        _selectedSite = site;
        _selectedSiteVo = siteVo;
        APIGame.moduleManager.DispaterEventToModule("StoryModule", "StorySiteInfoModule_show", siteVo.siteId);
    }

    /// <summary>
    /// 刷新当前关卡章节
    /// </summary>
    private void RefreshCorrentChpater()
    {
        if (_selectedSite == null || _selectedSiteVo == null) return;
        // The selected site's status is replaced by the value from the view model before it is
        // redrawn.
        _selectedSiteVo.status = _viewModel.GetActorSiteStatus();
        SetLevelInfo(_selectedSite, _selectedSiteVo);
        SiteVO newSiteVo = _viewModel.GetSiteVo(1);
        if (newSiteVo == null) return;
        var ui = CurrentChapter.GetComponent<UIComponents>();
        // sn is 1-based: a site with sn 4 is drawn in slot objs[3] of the current layout.
        int index = newSiteVo.sn - 1;
        var site = ui.objs[index];
        SetLevelInfo(site, newSiteVo);
        RefreshCurrentChapterStarNumAndChestStatus();
    }

    private void RefreshCurrentChapterAllSites(int siteID)
    {
        // Rebuilds the chapter containing this site from actor data, redraws the current layout's
        // sites and makes the rebuilt chapter current.
        Site site = DataHelper.GetSite(siteID);
        Chapter chapter = DataHelper.GetChapter(site.chapterId);
        ActorChapter actorChapters = GameData.actor.GetActorChapter(chapter.type, chapter.sn);
        var ui = CurrentChapter.GetComponent<UIComponents>();
        ChapterVO chapterVo = ChapterVO.Initialize(actorChapters);
        List<SiteVO> newVos = chapterVo.siteVoes;
        UpdateSites(ui.objs, newVos);
        _currentChapterVo = chapterVo;
        RefreshCurrentChapterStarNumAndChestStatus();
    }

    public override void AddListener()
    {
        base.AddListener();
        // Each handler set here is cleared or unsubscribed in RemoveListener; calling AddListener
        // twice without it would subscribe the view model events twice.
        UIEventTrigger.Get(_rightButton).onClick = OnClickRight;
        UIEventTrigger.Get(_leftButton).onClick = OnClickLeft;
        _viewModel.OnSiteStatusChanged += RefreshCorrentChpater;
        _viewModel.RefreshAllSites += RefreshCurrentChapterAllSites;
        APIGame.eventManager.Register(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        _viewModel.StoryChestOpened += OpenChestCallBack;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_rightButton).onClick = null;
        UIEventTrigger.Get(_leftButton).onClick = null;
        _viewModel.OnSiteStatusChanged -= RefreshCorrentChpater;
        _viewModel.RefreshAllSites -= RefreshCurrentChapterAllSites;
        APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_FORM_FINISH, OnCombatFormFinish);
        _viewModel.StoryChestOpened -= OpenChestCallBack;
    }

    protected void OnCombatFormFinish(object data)
    {
        // Combat is started only while this view's object is active.
        if (this.gameObject.activeSelf)
        {
            _viewModel.StartCombat(data as FormationVO);
        }
    }

    //刷新当前章节星星数量和宝箱状态
    private void RefreshCurrentChapterStarNumAndChestStatus()
    {
        //获取actor当前章节
        
        Chapter chapter = DataHelper.GetChapter(_currentChapterVo.chapterId);
        // A null actor chapter hides the bottom chest and skips the star values; chest data and
        // status are still refreshed below.
        ActorChapter actorChapter = GameData.actor.GetActorChapter(chapter.type, chapter.sn);
        //前置章节没有完成的话不展示章节进度奖励
        if (actorChapter != null)
        {
            _bottomChest.SetActive(true);
            _currentChapterVo.rewardedCampaignSn = actorChapter.rewardedCampaignSn;
            // Chest codes are rebuilt from actor data, so codes removed there stay gone.
            _currentChapterVo.campaignChestCodes = ChapterVO.GetChestCodeDic(actorChapter.campaignChests);
            _currentChapterStarNum = GetCurrentChapterStarNum(_currentChapterVo);
            // The bar's maximum is the last chest's requiredStar; with chests needing 10, 20 and
            // 30 and 14 stars earned, the text reads 14/30.
            _currentChapterMaxStarNUm = _currentChapterVo.campaignChests[_currentChapterVo.campaignChests.Count - 1].requiredStar;
            _currentStarNumText.text = _currentChapterStarNum + "/" + _currentChapterMaxStarNUm;
            _starSlider.maxValue = _currentChapterMaxStarNUm;
            _starSlider.value = _currentChapterStarNum;
        }
        else
        {
            _bottomChest.SetActive(false);
        }
        //刷新宝箱信息
        RefreshChestData(_currentChapterVo);
        SetCurrentChapterChestStatus(_currentChapterVo);
    }

    ///刷新宝箱信息
    private void RefreshChestData(ChapterVO chapterVo)
    {
        
        // The same three chest components are rebound to whichever chapter is current, so paging
        // reuses them.
        List<CampaignChest> campaignChests = chapterVo.campaignChests;
        for (int i = 0; i < _chapterChestList.Count; i++)
        {
            _chapterChestList[i].campaignChest = campaignChests[i];
            Chest chest = DataHelper.GetChest(campaignChests[i].chestCode);
            _chapterChestList[i].chestData = chest;
        }
    }

    //获取当前章节已得星星数量
    private int GetCurrentChapterStarNum(ChapterVO chapterVo)
    {
        // Statuses 1 to 3 add that many stars and any other status adds none; sites with statuses
        // 3, 2 and 0 give 5.
        int currentStarNum = 0;
        List<SiteVO> siteVos = chapterVo.siteVoes;
        foreach (var item in siteVos)
        {
            if (item.status == 1)
            {
                currentStarNum += 1;
            }
            else if (item.status == 2)
            {
                currentStarNum += 2;
            }
            else if (item.status == 3)
            {
                currentStarNum += 3;
            }
            else
            {
                continue;
            }
        }
        return currentStarNum;
    }

    //设置宝箱状态
    private void SetCurrentChapterChestStatus(ChapterVO chapterVo)
    {
        //获取该章节宝箱领取情况
        int index = chapterVo.rewardedCampaignSn;
        // Chests with sn above rewardedCampaignSn are locked: idle, tip_2 background, darkened.
        // The rest are un-greyed, then shown unlocked and lit when the dictionary holds their sn
        // with a matching code, or empty when the dictionary is null or lacks their sn. Example:
        // rewardedCampaignSn 2 and dictionary {2: code of chest 2} leave chest 1 empty, chest 2
        // unlocked and lit, chest 3 idle.
        Dictionary<int, string> chestsDic = chapterVo.campaignChestCodes;
        for (int i = 0; i < _chapterChestList.Count; i++)
        {
            _boxLights[i].SetActive(false);
            var graphics = _chestImages[i].GetComponentsInChildren<MaskableGraphic>();
            //当前宝箱状态为未开启状态
            if (_chapterChestList[i].campaignChest.sn > index)
            {
                //播放idle动画
                if (_chapterChestList[i].gameObject.activeSelf)
                    _chapterChestList[i].chestAnimation.PlayAnimation(ChestState.idle);
                UIUtils.SetSprite(_chapterChestList[i].bgImage, "site_progress_tip_2");
                for (int j = 0; j < graphics.Length; j++)
                {
                    UIUtils.DarkImage(graphics[j]);
                }
            }
            else
            {
                for (int j = 0; j < graphics.Length; j++)
                {
                    UIUtils.UnGreyImage(graphics[j]);
                }
                if (chestsDic != null)
                {
                    //字典中包含当前宝箱
                    if (chestsDic.ContainsKey(_chapterChestList[i].campaignChest.sn))
                    {
                        //再次判定是否状态正确
                        if (chestsDic[_chapterChestList[i].campaignChest.sn] == _chapterChestList[i].campaignChest.chestCode)
                        {
                            Log.Debug(_chapterChestList[i].campaignChest.chestCode, "unlocked");
                            //播放unlocked动画
                            if (_chapterChestList[i].gameObject.activeSelf)
                                _chapterChestList[i].chestAnimation.PlayAnimation(ChestState.unlocked);
                            _boxLights[i].SetActive(true);
                            UIUtils.SetSprite(_chapterChestList[i].bgImage, "site_progress_tip_1");
                        }

                    }
                    else
                    {
                        Log.Debug(_chapterChestList[i].campaignChest.chestCode, "empty");
                        //播放empty动画
                        if (_chapterChestList[i].gameObject.activeSelf)
                            _chapterChestList[i].chestAnimation.PlayAnimation(ChestState.empty);
                        UIUtils.SetSprite(_chapterChestList[i].bgImage, "site_progress_tip_1");
                    }
                }
                else
                {
                    Log.Debug(_chapterChestList[i].campaignChest.chestCode, "empty");
                    //播放empty动画
                    if (_chapterChestList[i].gameObject.activeSelf)
                        _chapterChestList[i].chestAnimation.PlayAnimation(ChestState.empty);
                    UIUtils.SetSprite(_chapterChestList[i].bgImage, "site_progress_tip_1");
                }
            }
        }
    }

    private void OnClickChest(GameObject go)
    {
        ChapterChest chapterChest = go.GetComponent<ChapterChest>();
        // With too few stars, the chest's rewards are shown with the required star count and
        // nothing is requested.
        if (_currentChapterStarNum < chapterChest.campaignChest.requiredStar)
        {
            string tempInfo = StringUtils.fmt(APIGame.LOC_TEXT("STORY_CHAPTER_CHEST_001"), chapterChest.campaignChest.requiredStar);
            ActorRankingAwardVO _actorRankingAwardVO = ActorRankingAwardVO.Initialize(chapterChest.chestData, ChestState.idle);
            APIGame.moduleManager.DispaterEventToModule("StoryModule", "StoryChapterAward_show", new object[] { _actorRankingAwardVO, tempInfo });    
            return;
        }
        // A chest at or below rewardedCampaignSn is sent only if its sn is still in the chest code
        // dictionary.
        if (chapterChest.campaignChest.sn <= _currentChapterVo.rewardedCampaignSn)
        {
            if(_currentChapterVo.campaignChestCodes != null)
            {
                if (!_currentChapterVo.campaignChestCodes.ContainsKey(chapterChest.campaignChest.sn))
                {
                    return;
                }
            }
            else
            {
                return;
            }
            
        }
        if(chapterChest.campaignChest != null)
        {
            // The request names the chapter and chest sn; the result comes back through
            // StoryChestOpened into OpenChestCallBack.
            _viewModel.SendOpenStoryChestRequest(chapterChest.campaignChest.chapterId, chapterChest.campaignChest.sn);
        }
    }

    private void OpenChestCallBack(string chestCode)
    {       
        // Chests are matched by code; each match loses its light and plays the empty animation.
        for (int i = 0; i < _chapterChestList.Count; i++)
        {
            //当前开启的宝箱
            if(_chapterChestList[i].campaignChest.chestCode == chestCode)
            {
                _boxLights[i].gameObject.SetActive(false);
                _chapterChestList[i].chestAnimation.PlayAnimation(ChestState.empty);
            }
        }
        // Finds the sn whose code matches; if none does, the key stays 0.
        int index = 0;
        foreach (var item in _currentChapterVo.campaignChestCodes)
        {
            if(item.Value == chestCode)
            {
                index = item.Key;
            }
        }
        //移除字典中的kv
        _currentChapterVo.campaignChestCodes.Remove(index);
        // The same sn is removed from the actor's chapter data, so a later refresh that rebuilds
        // the dictionary from it does not bring the chest back.
        Chapter _chapter = DataHelper.GetChapter(_currentChapterVo.chapterId);
        ActorChapter actorChapter = GameData.actor.GetActorChapter(_chapter.type, _chapter.sn);
        //移除数据
        actorChapter.campaignChests.Remove(index);
    }

    public override void OnExit()
    {
        // Only the base exit runs; listeners are removed separately in RemoveListener.
        base.OnExit();
    }
}
