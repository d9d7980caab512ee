/*
 * Draws one site node on the story map and keeps it in step with the site's status and related tip
 * panels. InitComponent caches child widgets from the UIComponents lists, and UpdateSiteObj reads
 * those fields, so InitComponent has to run first. UpdateSiteObj picks the node's look from the
 * status: -1 is not open, 0 is newly opened, and 1–3 are star counts. For the PVP site it may show
 * a shared big tip panel, either a 24-hour countdown that Update keeps ticking through
 * RefreshTime, or a prompt to claim a completed task award. Other unopened sites that have an
 * unlock function get a small tip panel. Both panels are created once, reused, and only hidden
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SiteObj : CustormComponent {

    Image _siteImage;
    Image _topImage;
    UIText _siteNum;
    GameObject _starBG;
    GameObject _star1;
    GameObject _star2;
    GameObject _star3;

    public GameObject newOpen;

    GameObject siteTip;
    GameObject bigSiteTip;

    Text siteTipText;
    Image siteTipImg;
    GameObject common;
    GameObject pvp;

    protected SiteVO _siteVo;
    public Action<GameObject, SiteVO> ClickCallback;
    UIComponents bigTipUiComponents;
    /// <summary>
    /// True only while the big panel shows the countdown. Update also checks that the panel is
    /// active, so a flag left true while the panel is hidden does nothing.
    /// </summary>
    bool refreshTime;

    void Update(){
        if(refreshTime&&bigTipUiComponents!=null&&bigTipUiComponents.isActiveAndEnabled){
            RefreshTime();
        }
    }

    private void RefreshTime(){
        // Milliseconds left in the first 24 hours after the actor was created. For example, an
        // actor created 20 hours ago leaves 86,400,000 − 72,000,000 = 14,400,000 ms, which is 4
        // hours.
        var remainedTime=TimeSpan.FromHours(24).TotalMilliseconds-(TimeUtil.ServerMilliseconds-GameData.actor.createTime);
        if(remainedTime>0){
            var remainedTimeSpan=TimeSpan.FromMilliseconds(remainedTime);
            // Under a day, TimeSpan.ToString() starts with "hh:mm:ss", and the first 8 characters
            // drop any fraction. So "03:59:59.1234567" is shown as "03:59:59".
            bigTipUiComponents.texts[0].text=APIGame.LOC_TEXT("PVP_TIP_000",remainedTimeSpan.ToString().Substring(0,8));
        }else{
            // Once time runs out, rebuilding the node fails the 24-hour check and hides the big
            // panel, so Update stops calling here.
            UpdateSiteObj(_siteVo);
        }
    }

    protected override void InitComponent()
    {
        base.InitComponent();
        _siteNum = uiComponents.texts[0] as UIText;
        _siteImage = uiComponents.images[0];
        _topImage = uiComponents.images[1];
        _starBG = uiComponents.objs[0];
        _star1 = uiComponents.objs[2];
        _star2 = uiComponents.objs[3];
        _star3 = uiComponents.objs[4];
        newOpen = uiComponents.objs[5];
    }

    /// <summary>
    /// Shared click handler for both tip panels. It resolves the site's unlock function and hands
    /// it to the StoryView tip mask.
    /// </summary>
    private void ClickTip(GameObject _go) {
        Site site = DataHelper.GetSite(_siteVo.siteId);  
        GameFunction gf = DataHelper.GetGameFunction(site.unlockFunction);     
        APIGame.viewManager.GetView<StoryView>().OpenSiteTipMask(gf);
    }



    public void UpdateSiteObj(SiteVO vo) {
        // A null value leaves the node showing whatever the previous call set.
        if (vo == null) {
            return;
        }
        _siteVo = vo;
        _siteNum.text = _siteVo.sn.ToString();
        var site=DataHelper.GetSite(vo.siteId);
        // Not-open state: plain number, no stars and no top badge. Clicks still go to
        // OpenSiteDetailView, which answers with a toast.
        if (_siteVo.status == -1) {
            newOpen.SetActive(false);
            _starBG.SetActive(false);
            _topImage.gameObject.SetActive(false);
            _siteNum.gameObject.SetActive(true);
            UIUtils.SetSprite(_siteImage, "site_not_open");
            _siteNum.StyleType = UITextStyleType.MAJOR_SITE_NUMBER_NORMAL;
            UIEventTrigger.Get(gameObject).onClick = OpenSiteDetailView;
            if(site.id==GameConstant.SITE_ID_PVP){
                // The countdown is shown only while fewer than 24 hours have passed since the
                // actor was created. It replaces the small tip.
                if(TimeUtil.ServerMilliseconds - GameData.actor.createTime < TimeSpan.FromHours(24).TotalMilliseconds){
                    if(siteTip!=null){
                        siteTip.SetActive(false);
                    }
                    if(bigSiteTip==null){
                        bigSiteTip=gameObjectFactory.GameObjectFactory.Instance.GetGameObject(UIResConstant.SITE_TIP_BIG_PANEL.ToLower());
                        // Passing false keeps the prefab's local layout relative to this node.
                        bigSiteTip.transform.SetParent(this.transform,false);
                        bigTipUiComponents=bigSiteTip.GetComponent<UIComponents>();
                        // The second text shows the amount of the first award of task 2001.
                        bigTipUiComponents.texts[1].text="+"+DataHelper.GetTask(2001).awards[0].amount.ToString();
                    }
                    bigSiteTip.SetActive(true);
                    // Fills the countdown at once so the panel never shows stale text before the
                    // next Update.
                    RefreshTime();
                    refreshTime=true;
                    // Assigned rather than added, so repeated updates do not stack handlers.
                    UIEventListener.Get(bigSiteTip).onClick=ClickTip;
                    // Returns early so the small-tip logic below does not run.
                    return;
                }
            }

            if(bigSiteTip!=null){
                bigSiteTip.SetActive(false);
            }

            // The small tip appears only for sites that name an unlock function; otherwise any
            // existing one is hidden.
            if(!string.IsNullOrEmpty(site.unlockFunction)){
                UIComponents components;
                // The first time, the panel is built and its child references and click handler
                // are cached; later calls only refresh the icon and variant.
                if(siteTip==null){
                    siteTip=gameObjectFactory.GameObjectFactory.Instance.GetGameObject(UIResConstant.SITE_TIP_LITTLE_PANEL.ToLower());
                    siteTip.transform.SetParent(this.transform,false);
                    components=siteTip.GetComponent<UIComponents>();
                    siteTipText=components.texts[0];
                    siteTipText.text=APIGame.LOC_TEXT("SITE_TIP_001");
                    siteTipImg=components.images[0];
                    common=components.objs[0];
                    pvp=components.objs[1];
                    UIEventTrigger.Get(siteTip).onClick=ClickTip;
                }
                siteTip.SetActive(true);
                var gf=DataHelper.GetGameFunction(site.unlockFunction);
                var r=DataHelper.GetResource(gf.resourceCode);
                UIUtils.SetSprite(siteTipImg,r.icon);

                // The PVP unlock function shows the panel's PVP child; any other function shows
                // the common child.
                if(gf.code==GameConstant.POP_PVP){
                    pvp.SetActive(true);
                    common.SetActive(false);
                }else{
                    pvp.SetActive(false);
                    common.SetActive(true);
                }

            }else{
                if(siteTip!=null){
                    siteTip.SetActive(false);
                }
            }

        } else {
            // Any status other than -1 counts as open.
            _siteNum.StyleType = UITextStyleType.COMMON_SITE_NUMBER_BG;
            if (_siteVo.status == 0) {
                _starBG.SetActive(false);
                newOpen.SetActive(true);
                _siteNum.gameObject.SetActive(false);
                _topImage.gameObject.SetActive(true);
                UIUtils.SetSprite(_siteImage, "site_bg_star_1");
                UIUtils.SetSprite(_topImage, "site_open");
            } else {
                _siteNum.gameObject.SetActive(true);
                _starBG.SetActive(true);
                newOpen.SetActive(false);
                _topImage.gameObject.SetActive(true);
                UIUtils.SetSprite(_topImage, "site_challenged");
                // A status above 3 matches none of these branches, so the star objects and base
                // sprite keep their previous state.
                if (_siteVo.status == 1) {
                    UIUtils.SetSprite(_siteImage, "site_bg_star_1");
                    _star1.SetActive(true);
                    _star2.SetActive(false);
                    _star3.SetActive(false);
                } else if (_siteVo.status == 2) {
                    UIUtils.SetSprite(_siteImage, "site_bg_star_2");
                    _star1.SetActive(true);
                    _star2.SetActive(true);
                    _star3.SetActive(false);
                } else if (_siteVo.status == 3) {
                    UIUtils.SetSprite(_siteImage, "site_bg_star_3");
                    _star1.SetActive(true);
                    _star2.SetActive(true);
                    _star3.SetActive(true);
                }
            }
            UIEventTrigger.Get(gameObject).onClick = OpenSiteDetailView;
            if(siteTip!=null){
                siteTip.SetActive(false);
            }
            if(site.id==GameConstant.SITE_ID_PVP){
                // The claim prompt needs the bonus flag, the special task group, the first-PVP
                // task, and that task completed; if any is missing, control falls through and the
                // big panel is hidden.
                if(GameData.actor.actorStatus.canGetBonusEnterPvpIn24Hours){
#pragma warning disable 618
                    // Suppresses warning 618, the obsolete-member warning, around this access to
                    // the task collection.
                    if(GameData.actor.tasks!=null&&GameData.actor.tasks.ContainsKey(GameConstant.TASK_TYPE_SPECIAL)){
#pragma warning restore 618
                        var taskDic=GameData.actor.tasks[GameConstant.TASK_TYPE_SPECIAL];
                        ActorTask actorTask;
                        if(taskDic.TryGetValue(GameConstant.TASK_ID_PVP_FIRST_IN,out actorTask)){
                            if(actorTask.status==GameConstant.TASK_STATUS_COMPLETED){
                                if(bigSiteTip==null){
                                    bigSiteTip=gameObjectFactory.GameObjectFactory.Instance.GetGameObject(UIResConstant.SITE_TIP_BIG_PANEL.ToLower());
                                    bigSiteTip.transform.SetParent(this.transform,false);
                                    bigTipUiComponents=bigSiteTip.GetComponent<UIComponents>();
                                    bigTipUiComponents.texts[1].text="+"+DataHelper.GetTask(2001).awards[0].amount.ToString();
                                }
                                bigSiteTip.SetActive(true);
                                bigTipUiComponents.texts[0].text=APIGame.LOC_TEXT("PVP_TIP_001");
                                // Stops the countdown from overwriting the prompt text.
                                refreshTime=false;
                                // The handler captures this actorTask, claims its award at the
                                // panel's position, then hides the panel.
                                UIEventListener.Get(bigSiteTip).onClick=_go=>{
                                    APIGame.viewModelManager.taskViewModel.PickTaskAward(actorTask,bigSiteTip.transform.position);
                                    bigSiteTip.SetActive(false);
                                };
                                return;
                            }
                        }
                    }
                }
            }

            if(bigSiteTip!=null){
                bigSiteTip.SetActive(false);
            }

        }
    }

    protected void OpenSiteDetailView(GameObject go) {
        // ClickCallback is invoked without a null check, so it must be assigned before an open
        // site is clicked. Negative statuses show a 2-second toast instead.
        if(_siteVo.status>=0){
            ClickCallback(go, _siteVo);
        }else
        {
            Toast.Show(APIGame.LOC_TEXT("SITE_TEXT_09"), 2f, UITextStyleType.TOAST);
        }
    }
}
