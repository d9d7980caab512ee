/*
 * Holds two dialogs for an unfinished task and the tooltip views they open. Both dialogs show the
 * task description and an optional reward card; tapping the card opens a TipsClickView with the
 * reward name. The first dialog also has a button that navigates to the task's path. TipsClickView
 * fills itself from a MercenaryAttribute, Skill, Tag or plain string. Its TipsView base parks the
 * tooltip off-screen when data arrives, and one frame after entering it places the tooltip beside
 * the trigger, clamped inside the canvas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TaskUncompletedView : MiddleDialog {
	public const string UI_RES_NAME = "TaskUncompletePanel";

	ActorTask actorTask;
	
	AwardHeroCard card;
	
	public override void Init()
	{
		base.Init();
		// buttons[0] navigates to the task, and buttons[1] only closes.
		UIEventTrigger.Get(uiComponents.buttons[0].gameObject).onClick = new UIEventTrigger.VoidDelegate(Click);
		UIEventTrigger.Get(uiComponents.buttons[1].gameObject).onClick = new UIEventTrigger.VoidDelegate(Close);
		card = uiComponents.objs[0].AddComponent<AwardHeroCard>();
		card.Initialize();
		uiComponents.texts[1].text = APIGame.LOC_TEXT("TASK_UNCOMPLETED_001");
		uiComponents.texts[2].text = APIGame.LOC_TEXT("TASK_UNCOMPLETED_002");
	}

	public override void RefreshData(object data)
	{
		base.RefreshData(data);
		actorTask = data as ActorTask;
		var previewAward = actorTask.GetPreviewAward();
		// With no preview award, the card is hidden and no tip handler is attached.
		if (previewAward != null)
		{
			var staticalCard = StaticalCardVO.Initialize(previewAward);
			card.UpdateAwardPrefab(staticalCard, 1f);
			
			UIEventTrigger.Get(card).onClick = delegate(GameObject go)
			{
				var tipsData = new TipsManager.TipsData()
				{
					trigger = go,
					direction = TipsDirection.VERTICAL,
					data = staticalCard.name
				};
				
				APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
			};
		}
		else
		{
			card.gameObject.SetActive(false);
		}
		uiComponents.texts[0].text = actorTask.task.task.description;
	}

	void Click(GameObject _go)
	{
		// The dialog closes before navigating so it is not left open over the destination.
		Close();
		// The task definition is fetched again by id to read its navigation path.
		var task = DataHelper.GetTask(actorTask.task.id);
		
		Log.Debug("GotoPath:", task.path);
		
		GameUtil.GoToPath(task.path, task.id);
		
	}
}

public class TaskUncompletedView2 : MiddleDialog
{
    public const string UI_RES_NAME = "TaskUncompletePanel2";

    ActorTask actorTask;

    AwardHeroCard card;

    public override void Init()
    {
        base.Init();
        UIEventTrigger.Get(uiComponents.buttons[0].gameObject).onClick = new UIEventTrigger.VoidDelegate(Close);
        card = uiComponents.objs[0].AddComponent<AwardHeroCard>();
        card.Initialize();
        uiComponents.texts[1].text = APIGame.LOC_TEXT("TASK_UNCOMPLETED_001");
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        actorTask = data as ActorTask;
        var task = actorTask.task.task;
        List<Acquisition> awards;
        // A random award takes priority over the task's fixed awards, and only the first entry of
        // the chosen list is shown on the card.
        if (actorTask.randomAward != null)
        {
            awards = actorTask.randomAward.awards.awards.Values.ToList();
        }
        else if (actorTask.task.awards != null)
        {
            awards = actorTask.task.awards.awards.Values.ToList();
        }
        else
        {
            awards = null;
        }

        if (awards != null && awards.Count > 0)
        {
            var staticalCard = StaticalCardVO.Initialize(awards[0]);
            card.UpdateAwardPrefab(staticalCard, 1f);

            UIEventTrigger.Get(card).onClick = delegate (GameObject go)
            {
                var tipsData = new TipsManager.TipsData()
                {
                    trigger = go,
                    direction = TipsDirection.VERTICAL,
                    data = staticalCard.name
                };

                APIGame.tipsManager.ShowTips<TipsClickView>(tipsData);
            };
        }
        else
        {
            card.gameObject.SetActive(false);
        }
        uiComponents.texts[0].text = task.description;
        // The path is split on ';' and the second segment is a localization key; for example
        // "x;KEY" shows LOC_TEXT("KEY"). A path with no ';' throws here.
        uiComponents.texts[2].text = APIGame.LOC_TEXT(task.path.Split(';')[1]);
    }
}

public class TipsClickView : TipsView
{
    public const string UI_RES_NAME = "TipsClickPanel";

    Image _bgImage;

    Text _tipsName;

    UIText _description;

    Text _subhead;

    Text _apCost;

    Skill _skill;

    MercenaryAttribute _att;

    Tag _heroTag;

    string _content;

    public override void Init()
    {
        base.Init();
        InitComponent();
        _tipsName.text = string.Empty;
        _description.text = string.Empty;
        if (APIGame.languageManager.ShouldFixChinese())
        {
            _description.fixChinese = true;
        }
        _subhead.text = string.Empty;
        // _rectTransform must be set here because TipsView.RefreshData writes its position before
        // OnEnter runs.
        _rectTransform = _bgImage.rectTransform;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
    }

    private void InitComponent()
    {
        _bgImage = uiComponents.images[0];
        _tipsName = uiComponents.texts[0];
        _description = uiComponents.texts[1] as UIText;
        _subhead = uiComponents.texts[2];
        _apCost = uiComponents.texts[3];
    }

    public override Vector2 GetSize()
    {
        return _bgImage.rectTransform.sizeDelta;
    }

    /// <summary>
    /// The view is reused, so every visibility, style and spacing setting is reset on each entry
    /// before the data type picks its layout.
    /// </summary>
    public override void OnEnter()
    {
        base.OnEnter();
        _tipsName.gameObject.SetActive(true);
        _description.gameObject.SetActive(true);
        _subhead.gameObject.SetActive(false);
        _apCost.gameObject.SetActive(false);
        _description.StyleType = UITextStyleType.Style_30_04_Tab;
        _description.transform.parent.gameObject.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperLeft;
        _bgImage.GetComponent<VerticalLayoutGroup>().spacing = 15;
        if (_tipsData.data is MercenaryAttribute)
        {
            _att = _tipsData.data as MercenaryAttribute;
            _tipsName.text = _att.name;
            // Converts literal backslash-n sequences from the data into real line breaks.
            _description.text = _att.description.Replace("\\n", "\n");
        }
        else if (_tipsData.data is Skill)
        {
            SkillTips();
        }
        else if (_tipsData.data is Tag)
        {
            _heroTag = _tipsData.data as Tag;
            _tipsName.text = _heroTag.name;
            _description.text = _heroTag.description;
        }else if(_tipsData.data is string)
        {
            _content = _tipsData.data as string;
            _description.text = _content;
            _tipsName.gameObject.SetActive(false);
            _subhead.gameObject.SetActive(false);
            _description.transform.parent.gameObject.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.UpperCenter;
            _description.StyleType = UITextStyleType.Style_1_01_Tab;
        }

        System.Action _next = delegate()
        {
			SetPosition();
		};

		// Positioning waits a frame so the layout groups have resized the background before
		// GetSize reads it.
		superTween.SuperTween.Instance.NextFrameCall(_next);
    }
    private void SkillTips()
    {
        _skill = _tipsData.data as Skill;
        _subhead.gameObject.SetActive(true);
        // Skills use zero spacing between rows; every other data type keeps the 15 set above.
        _bgImage.GetComponent<VerticalLayoutGroup>().spacing = 0;
        _tipsName.text = _skill.name;
        if (_skill.type == CombatConstant.SKILL_TYPE_DEFAULT)
        {
            _subhead.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_013");
        }
        else if (_skill.type == CombatConstant.SKILL_TYPE_ULT)
        {
            _subhead.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_014");
        }
        else if (_skill.type == CombatConstant.SKILL_TYPE_PASSIVE)
        {
            _subhead.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_015");
        }
        // The AP cost line appears only for positive costs; zero or negative costs leave it
        // hidden.
        if (_skill.apCost > 0)
        {

            _apCost.gameObject.SetActive(true);
            _apCost.text = APIGame.LOC_TEXT("HERO_DETAIL_VIEW_020", _skill.apCost);
        }
        _description.text = _skill.description;
    }
}
public class TipsView : BaseView
{
    protected Canvas _canvas;
    protected RectTransform _rectTransform;
    protected TipsManager.TipsData _tipsData;

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;
        viewParams.enterAction = null;
        viewParams.exitAction = null;
        // The canvas is looked up by object name and used for all coordinate conversions in
        // SetPosition.
        _canvas = GameObject.Find("BackUICanvas").GetComponent<Canvas>();
    }

    public virtual Vector2 GetSize()
    {
        // Returns zero here, so positioning treats the tooltip as a point unless a subclass
        // returns its real size.
        return Vector2.zero;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        _tipsData = data as TipsManager.TipsData;
        // Parks the tooltip far off-screen until SetPosition places it, avoiding a visible frame
        // at a stale position.
        _rectTransform.anchoredPosition = new Vector2(-10000, -10000);
    }

    protected void SetPosition()
    {
        // Converts the trigger's world position to screen space and then to canvas-local space,
        // where the origin is the canvas center. If the conversion fails, the tooltip stays parked
        // off-screen.
        var position = RectTransformUtility.WorldToScreenPoint(_canvas.worldCamera, _tipsData.trigger.transform.position);
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, position, _canvas.worldCamera, out position))
        {
            const int boder = 2;
            var _position = position;
            var _canvaSize = (_canvas.transform as RectTransform).sizeDelta;
            var _triggerSize = (_tipsData.trigger.transform as RectTransform).sizeDelta;
            var _size = GetSize();
            var pivot = Vector2.zero;

            if (_tipsData.direction == TipsDirection.HORIZONTAL)  // 显示在左侧或右侧
            {
                // A trigger in the left half puts the tooltip to its right with a top-left pivot;
                // otherwise the tooltip goes left with a top-right pivot. In both cases the
                // tooltip's top aligns with the trigger's top edge.
                var isLeft = position.x < 0;
                _position.y = position.y + _triggerSize.y / 2;
                if (isLeft)
                {
                    _position.x = position.x + _triggerSize.x / 2 + boder;
                    pivot = new Vector2(0, 1); ;
                }
                else
                {
                    _position.x = position.x - _triggerSize.x / 2 - boder;
                    pivot = Vector2.one;
                }
            }
            else if (_tipsData.direction == TipsDirection.VERTICAL)     // 显示在下部或者上部
            {
                _position.x = position.x;
                _position.y = position.y + _triggerSize.y / 2 + boder;
                // The tooltip is placed above first and flips below when its top would pass the
                // canvas top. For example, with canvas height 1080, a trigger at y 400 with height
                // 100, and a tooltip 200 high: 452 + 200 = 652 > 540, so y becomes 400 - 50 - 2 =
                // 348 with pivot (0.5, 1).
                if (_position.y + _size.y > _canvaSize.y / 2)
                {
                    _position.y = position.y - _triggerSize.y / 2 - boder;
                    pivot = new Vector2(0.5f, 1);
                }
                else
                {
                    pivot = new Vector2(0.5f, 0);
                }
            }

            // Bottom-left corner of the tooltip, given its pivot and size.
            var point = new Vector2(_position.x - pivot.x * _size.x, _position.y - pivot.y * _size.y);
            // If the left edge passes -width/2, the tooltip shifts right by the overflow plus a
            // 10-unit margin; if the right edge passes width/2, it shifts left the same way. For
            // example, a corner at x -1000 on a 1920-wide canvas moves right by 40 + 10.
            if (point.x - -_canvaSize.x / 2 < 0)
            {
                _position.x = _position.x - (point.x - -_canvaSize.x / 2);
                _position.x = _position.x + 10f;
            }
            else if (point.x + _size.x - _canvaSize.x / 2 > 0)
            {
                _position.x = _position.x - (point.x + _size.x - _canvaSize.x / 2);
                _position.x = _position.x - 10f;
            }

            // The same clamp applies vertically against the bottom and top edges of the canvas.
            if (point.y - -_canvaSize.y / 2 < 0)
            {
                _position.y = _position.y - (point.y - -_canvaSize.y / 2);
                _position.y = _position.y + 10f;
            }
            else if (point.y + _size.y - _canvaSize.y / 2 > 0)
            {
                _position.y = _position.y - (point.y + _size.y - _canvaSize.y / 2);
                _position.y = _position.y - 10f;
            }

            
            _rectTransform.pivot = pivot;
            _rectTransform.anchoredPosition = _position;
        }
    }
}
