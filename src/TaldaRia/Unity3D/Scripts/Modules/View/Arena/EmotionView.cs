/*
 * Full-screen modal on the front canvas that lets the player pick an emotion icon or a text
 * phrase. Init gathers four icon slots and six phrase slots from the two layout objects. Each
 * RefreshData fills them from DataHelper's emotion tables, attaching item components on first use
 * and reusing them afterwards. A click on any item goes to SendEmotion. It raises the
 * report-screen event when the arena report view is open and the ladder event otherwise, with the
 * chosen emotion as payload.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EmotionView : Dialog
{
    public const string UI_RES_NAME = "EmotionPanel";

    private GameObject _layoutEmotion;
    private GameObject _layoutText;

    private List<GameObject> _emotionAnimationObjs;
    private List<GameObject> _emotionPhraseObjs;

    public EmotionView()
    {
    }

    public override void Init()
    {
        base.Init();
        viewParams.viewContainerType = ViewContainerType.FRONTUICANVAS;
        viewParams.viewType = ViewType.MODAL_DIALOG_FULL;

        InitComponent();
    }

    void InitComponent()
    {
        _layoutEmotion = uiComponents.objs[0];
        _layoutText = uiComponents.objs[1];

        // Slot order follows the layout's own object list, which decides where each table entry
        // lands.
        _emotionAnimationObjs = new List<GameObject>(4)
        {
            _layoutEmotion.GetComponent<UIComponents>().objs[0],
            _layoutEmotion.GetComponent<UIComponents>().objs[1],
            _layoutEmotion.GetComponent<UIComponents>().objs[2],
            _layoutEmotion.GetComponent<UIComponents>().objs[3],
        };

        _emotionPhraseObjs = new List<GameObject>(4)
        {
            _layoutText.GetComponent<UIComponents>().objs[0],
            _layoutText.GetComponent<UIComponents>().objs[1],
            _layoutText.GetComponent<UIComponents>().objs[2],
            _layoutText.GetComponent<UIComponents>().objs[3],
            _layoutText.GetComponent<UIComponents>().objs[4],
            _layoutText.GetComponent<UIComponents>().objs[5],
        };
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        UpdateEmotionAmintions();
        UpdateEmotionPhrase();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        if (APIGame.viewManager.isIphoneX)
        {
            RectTransform r = GetComponent<RectTransform>();
            // On iPhone X-class screens the panel is inset 72 units from both the left and right
            // edges.
            r.offsetMax = new Vector2(-72, 0);
            r.offsetMin = new Vector2(72, 0);
        }
    }

    void UpdateEmotionAmintions()
    {
        var dic = DataHelper.GetEmotionAnimations().Values;
        var emotionAnimations = dic.ToList();

        // Stops at the table size or at four slots, whichever is smaller. Extra entries are not
        // shown, and unused slots are left untouched.
        for (int i = 0; i < emotionAnimations.Count && i < 4; i++)
        {
            EmotionAnimationItem item = _emotionAnimationObjs[i].GetComponent<EmotionAnimationItem>();
            if (item == null)
            {
                item = _emotionAnimationObjs[i].AddComponent<EmotionAnimationItem>();
                item.Initialize();
            }
            // Assigning rather than adding replaces any callback from an earlier refresh, so a
            // reused item sends only once per click.
            item.OnClick = (EmotionAnimation emotionAnimation) =>
            {
                SendEmotion(emotionAnimation);
            };
            item.UpdatePrefabe(emotionAnimations[i]);
        }
    }

    void UpdateEmotionPhrase()
    {
        var dic = DataHelper.GetEmotionPhrases().Values;
        var emotionPhrases = dic.ToList();

        // Same pattern as the icons but capped at six. For example, eight phrases fill slots 0 to
        // 5 and the last two are dropped.
        for (int i = 0; i < emotionPhrases.Count && i < 6; i++)
        {
            EmotionPhraseItem item = _emotionPhraseObjs[i].GetComponent<EmotionPhraseItem>();
            if (item == null)
            {
                item = _emotionPhraseObjs[i].AddComponent<EmotionPhraseItem>();
                item.Initialize();
            }
            item.OnClick = (EmotionPhrase emotionPhrase) =>
            {
                SendEmotion(emotionPhrase);
            };
            item.UpdatePrefabe(emotionPhrases[i]);
        }
    }

    private void SendEmotion(object obj)
    {
        // Only a report view that exists and is active counts as open. A hidden one falls through
        // to the ladder event.
        var FillLadderReportView = APIGame.viewManager.GetView<ArenaReportView>();
        if (FillLadderReportView != null && FillLadderReportView.gameObject.activeSelf)
        {
            //发送事件
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_LADDER_REPORT_SEND_EMITION, obj);
        }
        else
        {
            //发送事件
            APIGame.eventManager.Dispatcher(EventNotifyType.COMBAT_LADDER_SEND_EMITION, obj);
        }
    }
}
