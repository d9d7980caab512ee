/*
 * A dialog that holds three BasicTeachingSubView panels, one for each of the first three sites of
 * the only teaching chapter. RefreshData subscribes Refresh to the combat-report-closed event, so
 * the panels update after each fight. Refresh walks the sites in order and assigns one to each
 * panel. When no panel reports an open site, it tells the teaching module to hide and drops the
 * subscription.
 */
using UnityEngine;

//[整体]养成--教学关
public class BasicTeachingView : BigDialog
{
    public const string UI_RES_NAME = "BasicTeachingPanel";

    private BasicTeachingSubView[] subViews;

    public override void Init()
    {
        base.Init();
        Log.Debug("BasicTeachingView:Init");
        // The panel count is fixed at three and maps to objs[0] through objs[2].
        subViews = new BasicTeachingSubView[3];
        for (int i = 0; i < 3; i++)
        {
            BasicTeachingSubView _v = uiComponents.objs[i].AddComponent<BasicTeachingSubView>();
            _v.Init();
            subViews[i] = _v;
        }
        uiComponents.texts[0].text = APIGame.LOC_TEXT("BASIC_TEACHING_004");
    }

    public override void Close(GameObject closeBtnGo = null) 
    {

    }

    public override void RefreshData(object data)
    {
        APIGame.eventManager.Register(EventNotifyType.COMBAT_REPORT_VIEW_CLOSED,Refresh);
        Refresh(null);
    }

    //更新状态
    public void Refresh(object _obj)
    {
        //有且只有一个Chapter
        var smap = DataHelper.GetChapters(2);
        Chapter chapter;
        if (smap.TryGetValue(1, out chapter))
        {
            bool _isOpen = false;
            Site _site = chapter.GetFirstSite();
            // The chapter must link at least three sites through GetNext, because the loop steps
            // past each of the three.
            for (int i = 0; i < 3; i++)
            {
                bool _isS = subViews[i].SetSite(_site);
                if (_isS && !_isOpen)
                {
                    _isOpen = true;
                }
                _site = _site.GetNext();
            }

            // No open site means every site is either not open or cleared.
            if (!_isOpen)
            {
                APIGame.moduleManager.DispaterEventToModule("BasicTeachingModule", "BasicTeachingModule_hide", null);
				APIGame.eventManager.UnRegister(EventNotifyType.COMBAT_REPORT_VIEW_CLOSED,Refresh);
            }
        }
    }
}
