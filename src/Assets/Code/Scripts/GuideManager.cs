/*
 * Runs a step-by-step tutorial driven by a list of guide records. A static entry point creates a
 * shared host GameObject, attaches this component, and picks the starting record by its saved
 * server id. For each record it dispatches the record's event, if it has one, then waits for one
 * of four things: a UI click, a drag, a combat hex click, or an external success event. Update
 * polls each frame until the named UI targets exist, then tags them so the raycast filter lets
 * them through and keeps a pointer mask over them. Every completion reaches GuideSuccess on the
 * next frame, which may save progress, skip records or end the guide.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using superFunction;
using superGraphicRaycast;
using superTween;
using publicTools;
using DG.Tweening;
using System.Linq;
using gameObjectFactory;

public class GuideManager : MonoBehaviour
{
	// ------------事件通知定义--------------------

	private static GameObject m_eventGo;	//事件管理器单例

	/// <summary>
	/// Created lazily; every guide listener is registered on this object, and a new one is created
	/// after Clear has destroyed it.
	/// </summary>
	public static GameObject eventGo
	{
		get
		{
			if (m_eventGo == null)
			{
				m_eventGo = new GameObject("GuideManagerEventGo");
			}
			return m_eventGo;
		}
	}

	/// <summary>
	/// Destroys the host so the next start attaches its manager to a fresh object instead of one
	/// left over from an earlier run.
	/// </summary>
	public static void Clear()
	{
		if (m_eventGo != null)
		{
			Destroy(m_eventGo);
			m_eventGo = null;
		}
	}

	public const string KEY = "guideIndex";	//数据库索引
	public const string CLICK_TAG = "GUIDE_CLICK"; //点击区域层tag
	public const string GUIDE_SUCCESS_EVENT = "guideSuccessEvent"; //通知新手引导可以前进，可以由外部通知
	public const string UI_CLICK_EVENT = "uiClickEvent"; //ui上有对象点击触发
	public const string UI_BEGIN_DRAG_EVENT = "uiBeginDragEvent"; //ui上有对象开始被拖拽时触发
	public const string UI_END_DRAG_EVENT = "uiEndDragEvent"; //ui上有对象被拖拽结束触发
	public const string UI_DRAGGING_EVENT = "uiDraggingEvent"; //ui上有对象被拖拽中触发
	public const string COMBAT_CLICK_EVENT = "combatClickEvent"; //获取可以打开移动范围表现
	public const string CHECK_COMBAT_CLICK_EVENT = "checkCombatClickEvent"; //获取可以打开移动范围表现

	// -------------------------------

	private List<NewGuide> dataList;
	/// <summary>
	/// Position in dataList, not a server id; -1 means Init found no record to run.
	/// </summary>
	private int nowIndex;
	private List<GameObject> clickTargets;// 可点击的对象集合
	/// <summary>
	/// While this is non-empty, Update searches the scene every frame for these ';'-separated
	/// names.
	/// </summary>
	private string clickTargetName; // 记录需要点击的对象名称，用于操作区域层（targets）寻找的变量
	/// <summary>
	/// Taken from the start record; while true, later records marked skip are shown instead of
	/// passed automatically, until the first record without skip clears it.
	/// </summary>
	private bool isSkip; //忽略跳过的引导
	private GameObject mask;//遮罩对象
	private GuideEvent guideEvent;//管理事件操作
	private GameObject _aaa;

	/// <summary>
	/// Id of a pending delayed ShowMask call; -1 when none is pending, so HideMask knows whether to
	/// cancel one.
	/// </summary>
	private int maskShowTweenID = -1;

	/// <summary>
	/// Values come from casting NewGuide.clickType, so 0 is UI click, 1 is combat click, 2 is event
	/// and 3 is drag.
	/// </summary>
	private enum ClickType
	{
		UI_CLICK,
		COMBAT_CLICK,
		EVENT,
		UI_MOUSE_MOVE
	}

//==========================get set==========================

	private static int guideIndex
	{
		get
		{
			return GameData.actor.actorStatus.guideIndex;
		}
		// The actor status is written and refreshed only when the value actually changes.
		set
		{
			if (GameData.actor.actorStatus.guideIndex != value)
			{
				GameData.actor.actorStatus.guideIndex = value;
				GameData.actor.actorStatus.Refresh();
			}
		}
	}

	public static bool guideIndexIsOver
	{
		get
		{
			// -1 is the finished marker, written by Init when no record matches and by GuideOver.
			return guideIndex == -1;
		}
	}

//==========================Mono方法==========================

	void Awake()
	{
		dataList = DataHelper.GetNewGuideList();
	}

	public static void CheckGameGuide()
	{
		// A negative index means the map guide is finished; otherwise any old host is cleared
		// before a new manager is attached.
		if (guideIndex >= 0)
		{
			Clear();
			GuideManager guideManager = eventGo.AddComponent<GuideManager>();
			guideManager.StartGameGuide();
		}
	}

	/// <summary>
	/// Returns true only when the auto chess guide was started here.
	/// </summary>
	public static bool CheckAutoChessGuide()
	{
		if (!GameData.actor.actorStatus.hasPassedAutoChessGuide)
		{
			Clear();
			var guideManager = eventGo.AddComponent<GuideManager>();
			guideManager.StartAutoChessGuide();
			return true;
		}
		return false;
	}
//===================功能函数===================

	/* 开始地图引导
	 */
	private void StartGameGuide()
	{
		APIGame.ddnaManager.SendGameFlow ("NEWGUIDE_ENTER", guideIndex.ToString(), string.Empty, string.Empty);
		AnalyticsUtils.LogEvent("NEWGUIDE_ENTER");
		guideEvent = new GuideEvent();
		guideEvent.Start();
		// If Init finds no matching record, nowIndex is -1 and Reset removes this component
		// without creating a mask.
		Init(guideIndex);
		if (nowIndex != -1) {
			//引导阻挡
			SuperGraphicRaycast.SetFilter(true);
			SuperGraphicRaycast.AddFilterTag(CLICK_TAG);
			// Until a combat click step installs CheckMapClick, every map click check is answered
			// false.
			SuperFunction.Instance.AddEventListener<bool, int, int>(eventGo, CHECK_COMBAT_CLICK_EVENT, CheckMapClickFail);
			//引导遮罩
			CreateMask();
			// The mask starts hidden; it appears only after the targets are found or a combat
			// delay has passed.
			HideMask();
			//开始
			ShowGuide();
		}else{
			Reset();
		}
	}

	private void StartAutoChessGuide()
	{
		guideEvent = new GuideEvent();
		guideEvent.Start();
		// Starts at server id 10; GuideOver treats a final record with that id as the end of the
		// auto chess guide.
		Init(10);
		//引导阻挡
		SuperGraphicRaycast.SetFilter(true);
		SuperGraphicRaycast.AddFilterTag(CLICK_TAG);
		//引导遮罩
		CreateMask();
		HideMask();
		//开始
		ShowGuide();
	}

	/* 创建遮罩,这是一个Mask
	 */
	void CreateMask()
	{
		mask = new GameObject("GuideManagerMask", typeof(RectTransform));
		// 绑定到canvas并自适应画布
		mask.transform.SetParent(APIGame.viewManager.CanvasFrontContainer, false);
		// The pointer arrives through a callback, and GetPointer parents it under the mask.
		GameObjectFactory.Instance.GetGameObject("ui_pointer",GetPointer);
	}

	void GetPointer(GameObject _go)
	{
		_go.transform.SetParent(mask.transform,false);
	}

	/* 初始化数据,检查index的位置有没有引导
	 */
	void Init(int index)
	{
		// Takes the first record whose serverId equals index. Listeners of its checkDispatchEvent
		// can veto it through ref ok; index is then raised and the scan goes on forward, so a
		// vetoed id 3 leads to the first later record with id 4. If nothing matches, both nowIndex
		// and the saved index become -1.
		for (int i = 0; i < dataList.Count; i++)
		{
			NewGuide guide = dataList[i];
			if(guide.serverId == index) {
				// 判断本引导触发器
				if(!string.IsNullOrEmpty(guide.checkDispatchEvent) ) {
					bool ok = true;
					SuperFunction.Instance.DispatchEvent(eventGo, guide.checkDispatchEvent, ref ok);
					if(!ok) {
						// 此引导因条件不足，触发器返回false，所以不执行此引导
						++index;
						continue;
					}
				}
				nowIndex = i;
				isSkip = guide.skip;
				return;
			}
		}
		nowIndex = -1;
		guideIndex = -1;
	}

	/* 显示遮罩
	 */
	private void ShowMask()
	{
		maskShowTweenID = -1;

		if (!mask.gameObject.activeSelf)
			mask.gameObject.SetActive(true);
		
		NewGuide nowData = dataList[nowIndex];
		// Each record sets how the mask and pointer are rotated.
		mask.transform.localRotation = Quaternion.Euler(0, 0, nowData.maskRotation);

		// Moving it to the last sibling draws it above the other children of the front canvas.
		mask.transform.SetAsLastSibling();
		UpdateMaskPos();
	}

	/* 隐藏遮罩
	 */
	private void HideMask()
	{
		// Cancels a pending delayed show, so a step that ends before the delay cannot bring the
		// mask back.
		if (maskShowTweenID != -1) {
			SuperTween.Instance.Remove(maskShowTweenID);
			maskShowTweenID = -1;
		}

		if (mask.gameObject.activeSelf)
			mask.gameObject.SetActive(false);
	}

	/* 设置遮罩位置
	 */
	void SetMaskPos(Vector2 _pos)
	{
		(mask.transform as RectTransform).anchoredPosition = _pos;
	}

	/* 显示引导
	 */
	void ShowGuide()
	{
		Log.Debug("nowIndex-------------->" + nowIndex);
		NewGuide nowData = dataList[nowIndex];

		if(!string.IsNullOrEmpty(nowData.dispatchEventName))
		{
			// These SDK milestones are tied to fixed positions in dataList and are sent only when
			// the record dispatches an event.
			if (nowIndex == 0) {
				APIGame.sdk.SetExtData ("task_start");
			}
			if (nowData.dispatchEventName =="combat") {
				APIGame.sdk.SetExtData ("task_end");
				APIGame.sdk.SetExtData ("battle_start");
			}
			if (nowIndex ==8) {
				APIGame.sdk.SetExtData ("battle_round_one");
			}
			if (nowIndex ==13) {
				APIGame.sdk.SetExtData ("battle_round_two");
			}
			if (nowIndex ==16) {
				APIGame.sdk.SetExtData ("battle_round_three");
			}
			if (nowIndex ==20) {
				APIGame.sdk.SetExtData ("battle_round_four");
			}
			if (nowIndex ==26) {
				APIGame.sdk.SetExtData ("battle_end");
			}
			SuperFunction.Instance.DispatchEvent(eventGo, nowData.dispatchEventName, nowData.dispatchEventData);
		}
		switch ((ClickType)nowData.clickType)
		{
		case ClickType.UI_CLICK:
			clickTargetName = nowData.clickUITarget;
			Log.Debug("try find go:" + clickTargetName);
			// A once-only listener: the step ends on the first UI click event, which Update makes
			// possible only after it has found the targets.
			SuperFunction.Instance.AddOnceEventListener(eventGo, UI_CLICK_EVENT, UIOperateEnd);
			break;
		case ClickType.UI_MOUSE_MOVE:
			clickTargetName = nowData.clickUITarget;
			Log.Debug("try find go:" + clickTargetName);
			SuperFunction.Instance.AddOnceEventListener(eventGo, UI_END_DRAG_EVENT, UIOperateEnd);
			break;
		case ClickType.COMBAT_CLICK:
			// Replaces the rejecting checker with CheckMapClick, so only the configured hex
			// passes.
			SuperFunction.Instance.RemoveEventListener(eventGo, CHECK_COMBAT_CLICK_EVENT);
			SuperFunction.Instance.AddEventListener<bool, int, int>(eventGo, CHECK_COMBAT_CLICK_EVENT, CheckMapClick);
			SuperFunction.Instance.AddOnceEventListener(eventGo, COMBAT_CLICK_EVENT, CombatClick);
			// Combat steps have no UI target to wait for, so the mask is scheduled here; a
			// negative delay keeps it hidden.
			if (nowData.showMaskDelay >= 0) {
				maskShowTweenID = SuperTween.Instance.DelayCall (nowData.showMaskDelay, ShowMask);
			}
			break;
		case ClickType.EVENT:
			SuperFunction.Instance.AddOnceEventListener(eventGo, GUIDE_SUCCESS_EVENT, ReceiveEvent);
			break;
		}
		// Record 111 hides a scene object and record 112 shows it again; _aaa holds the object
		// between the two.
		if (nowIndex == 111) {
			_aaa = GameObject.Find ("FirstView/RoleModelLayer (1)");
			_aaa.SetActive (false); 
		} else if (nowIndex == 112) {
			if(_aaa != null)
				_aaa.SetActive (true); 
		}
	}

	/* 由光环计算打开移动范围时发送的通知响应
	 */
	void CheckMapClick(int _index, ref bool _b, int _x, int _y)
	{
		NewGuide nowData = dataList[nowIndex];
		// On a match, _b keeps whatever value the dispatcher passed in; any other hex sets it to
		// false, so the click does not trigger the guide.
		if (_x == nowData.clickMapX && _y == nowData.clickMapY){
			//点中了 返回继续引导
		}else{
			//没点中 返回false 不触发引导 继续外部轨迹
			_b = false;
		}
	}

	void CheckMapClickFail(int _index, ref bool _b, int _x, int _y){
		_b = false;
	}


	/* 重复检查查找按钮但无法成功触发引导的情况
	 */
	void Update()
	{
		if (!string.IsNullOrEmpty(clickTargetName))
		{
			Log.Debug("guide want to find go:" + clickTargetName);
			var validTargets = new List<GameObject>();//检查到的对象
			// The names are split on ';', and one name means a click step while two mean a drag
			// from the first target to the second.
			var gos = clickTargetName.StringArrayTransform(';');
			foreach (var goName in gos)
			{
				GameObject go = GameObject.Find(goName);
				if (go == null)
				{
					Log.Debug("GameObject not found:", goName);
				}
				else
				{
					validTargets.Add(go);
				}
			}
			// Every name must be found in the same frame; otherwise the name is kept and the
			// search repeats next frame.
			if (validTargets.Count == gos.Length)
			{
				Log.Debug("guide has found gameObjects:" + clickTargetName);
				clickTargets = validTargets;
				// Clearing the name stops the search, so the setup below runs once per step.
				clickTargetName = string.Empty;
				clickTargets.ForEach((target) =>
				{
					target.SetTag(CLICK_TAG);
				});

				NewGuide nowData = dataList[nowIndex];
				var primaryTarget = clickTargets.First();
				GuideClickScript clickScript = primaryTarget.AddComponent<GuideClickScript>();
				UIEventTrigger trigger = primaryTarget.GetComponent<UIEventTrigger>();
				// A single target accepts only clicks, on both the guide script and its
				// UIEventTrigger.
				if (clickTargets.Count == 1)
				{
					clickScript.enabledEvents = (int)UIEventTrigger.TriggerEvent.Click;
					if (trigger) {
						trigger.SetEnabledEvents((int)UIEventTrigger.TriggerEvent.Click);
					}
				}
				else if (clickTargets.Count == 2)
				{
					ShowMouseMoveGuide(clickTargets[0], clickTargets[1], nowData.maskRotation);
					//将release状态转交给第一个，结束改为第二个
					clickScript.enabledEvents = (int)UIEventTrigger.TriggerEvent.Release;
					if (trigger) {
						trigger.SetEnabledEvents((int)(UIEventTrigger.TriggerEvent.DoubleClick | UIEventTrigger.TriggerEvent.Press | UIEventTrigger.TriggerEvent.Release));
					}

					//第一个是开始拖拽的区域，拖拽幅度小，不足不会触发
					//第二个是拖拽目标点，位置要应用范围判定，否则会无效点击
					var endOpGameObject = clickTargets[1];
					UIEventTrigger secondTrigger = endOpGameObject.GetComponent<UIEventTrigger>();
					if (secondTrigger) {
						secondTrigger.SetEnabledEvents(0);
					}
					// A release counts only when the mouse lies inside the second target's rect,
					// measured through the front UI camera.
					clickScript.checkAvailable = () =>
					{
						RectTransform rectTransform = endOpGameObject.transform as RectTransform;
						Vector2 position;
						return RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, Input.mousePosition, APIGame.viewManager.FrontUICamera, out position)
							&& rectTransform.rect.Contains(position);
					};

				}
				if (nowData.showMaskDelay >= 0) {
					maskShowTweenID = SuperTween.Instance.DelayCall (nowData.showMaskDelay, ShowMask);
				}
			}
		}
		// While visible, the mask follows its target every frame.
		if (mask.gameObject.activeSelf)
		{
			UpdateMaskPos();
		}
	}

	/* 更新遮罩位置,无论遮罩是否可见都刷新
	 */
	void UpdateMaskPos()
	{
		// Combat steps place the mask at the configured hex, taken to world space and through the
		// fight camera. Other steps use the centre of the first target's rect through the front
		// canvas camera. Both results are converted to canvas coordinates, and non-combat steps
		// need clickTargets to be set.
		NewGuide nowData = dataList[nowIndex];
		Vector2 pos;
		Vector2 canvasSize = APIGame.viewManager.CanvasFrontContainer.sizeDelta;
		if (nowData.clickType == (int)ClickType.COMBAT_CLICK)
		{
			Vector3 worldPos = CombatLogic.GetInstance().GetHexPos(nowData.clickMapX, nowData.clickMapY);
			worldPos = CombatLogic.GetInstance().CombatMap.fightCellContainer.TransformPoint(worldPos);
			pos = PublicTools.WorldPositionToCanvasPosition(CombatLogic.GetInstance().FightCamera, canvasSize, worldPos);
		}
		else
		{
			var primaryTarget = clickTargets.First();
			Vector3 worldPosition = primaryTarget.transform.TransformPoint((primaryTarget.transform as RectTransform).rect.center);
			pos = PublicTools.WorldPositionToCanvasPosition(BaseView.FrontUiCanvas.worldCamera, canvasSize, worldPosition);
		}
		SetMaskPos(pos);
	}

	/* 战斗中发生的点击响应
	 */
	private void CombatClick(int _index)
	{
		HideMask();
		// Puts back the checker that rejects every map click, until the next combat step.
		SuperFunction.Instance.RemoveEventListener(eventGo, CHECK_COMBAT_CLICK_EVENT);
		SuperFunction.Instance.AddEventListener<bool, int, int>(eventGo, CHECK_COMBAT_CLICK_EVENT, CheckMapClickFail);
		// Moving to the next step is deferred to the next frame instead of running inside this
		// event callback.
		SuperTween.Instance.NextFrameCall(GuideSuccess);
	}

	/* 战斗中发生的事件通知响应
	 */
	private void ReceiveCombatEvent(int _index)
	{
		SuperTween.Instance.NextFrameCall(GuideSuccess);
	}

	/* UI点击的响应
	 */
	private void UIOperateEnd(int _index)
	{
		Log.Debug("UIOperateEnd");
		//隐藏遮罩
		RemoveMouseMoveGuide();
		HideMask();
		//引导对象还原
		clickTargets.ForEach((item) =>
		{
			item.SetTag(PublicTools.NORMAL_TAG_NAME);
			GuideClickScript guideClick = item.GetComponent<GuideClickScript>();
			if (guideClick)
				Destroy(guideClick);
			UIEventTrigger trigger = item.GetComponent<UIEventTrigger>();
			if (trigger) {
				trigger.SetEnabledEvents(
					(int)(UIEventTrigger.TriggerEvent.Click
					| UIEventTrigger.TriggerEvent.DoubleClick
					| UIEventTrigger.TriggerEvent.Press
					| UIEventTrigger.TriggerEvent.Release
					| UIEventTrigger.TriggerEvent.Drag
					| UIEventTrigger.TriggerEvent.Scroll));
			}
		});
		clickTargets = null;
		SuperTween.Instance.NextFrameCall(GuideSuccess);
	}

	/* 有外部传入通知的响应
	 */
	private void ReceiveEvent(int _index)
	{
		SuperGraphicRaycast.SetFilter(true);
		SuperFunction.Instance.AddEventListener<bool, int, int>(eventGo, CHECK_COMBAT_CLICK_EVENT, CheckMapClickFail);
		SuperTween.Instance.NextFrameCall(GuideSuccess);
	}

	/* 完成一步引导
	 */
	void GuideSuccess()
	{
		// Progress is reported for each step, but only steps 0 to 2 are also logged to analytics.
		APIGame.ddnaManager.SendGameFlow ("NEWGUIDE_STEP", nowIndex.ToString(), string.Empty, string.Empty);
		if (nowIndex <= 2) {
			AnalyticsUtils.LogEvent ("NEWGUIDE_STEP" + nowIndex);
		}
		NewGuide preData = dataList[nowIndex];
		// A non-zero updateServerId is saved as progress when this step completes.
		if(preData.updateServerId != 0){
			guideIndex = preData.updateServerId;
		}
		nowIndex++;
		NewGuide nowData = nowIndex >= dataList.Count ? null : dataList[nowIndex];
		// The guide ends past the last record, or when the next record has neither the current id
		// nor the updated id. For example, after a record with id 5 and update 6, a record with id
		// 6 continues the guide, while one with id 7 ends it.
		if (nowData == null || (preData.serverId != nowData.serverId && preData.updateServerId != nowData.serverId))
		{
			GuideOver(preData);
		}
		else
		{
			// A skip record is passed at once by recursing, unless isSkip says skip records should
			// be shown.
			if (nowData.skip && !isSkip)
			{
				GuideSuccess();
				return;
			}
			if (!nowData.skip && isSkip)
			{
				isSkip = false;
			}
			ShowGuide();
		}
	}

	/* 引导结束
	 */
	void GuideOver(NewGuide sds)
	{
		Log.Debug("GuideOver!!!!!!!!");
		APIGame.ddnaManager.SendGameFlow ("NEWGUIDE_OVER", "<NULL>", string.Empty, string.Empty);
		AnalyticsUtils.LogEvent ("guideOver");
		FBAnalytics.LogCompletedTutorialEvent (40,true);
		APIGame.sdk.SetExtData ("guide_course_end");
		//全局状态更新
		guideIndex = -1;
		//销毁阻挡
		SuperGraphicRaycast.SetFilter(false);
		SuperGraphicRaycast.RemoveFilterTag(CLICK_TAG);
		//关闭遮罩
		Destroy(mask.gameObject);

		SuperFunction.Instance.DispatchEvent(Game.Mono.gameObject, "EVENT_GUIDE_OVER");

		// A final record with id 10 marks the auto chess guide as passed.
		if(sds.serverId == 10){
			AutoChessViewModel.GUIDE_TAG = false;
			GameData.actor.actorStatus.hasPassedAutoChessGuide = true;
			GameData.actor.actorStatus.Refresh();
		}
		Reset();
	}

	//引导结束拆除自身
	void Reset()
	{
		// Removes every listener on the host and destroys only this component; the host object
		// remains.
		SuperFunction.Instance.RemoveEventListener(eventGo);
		Destroy(this);
	}

	/// <summary>
	/// Static and shared, so RemoveMouseMoveGuide can reach the pointer without the instance.
	/// </summary>
	static GameObject _mouseMovePointer;
	/// <summary>
	/// 拖拽物体的引导.
	/// </summary>
	/// <param name="startTarget">开始.</param>
	/// <param name="endTarget">结束.</param>
	static void ShowMouseMoveGuide(GameObject startTarget, GameObject endTarget, float rotation)
	{
		// After 0.3 s, gets a pointer and turns off its particles and animator, then loops a
		// sequence on it. The sequence plays a tap effect at the start target, moves the pointer
		// to the end target over 1.5 s with OutCubic easing, plays a tap at the end and pauses 0.5
		// s.
		Utils.SetTimeout(() =>
		{
			GameObjectFactory.Instance.GetGameObject("ui_pointer", delegate(GameObject uiPointer)
			{
				_mouseMovePointer = uiPointer;
				var effects = _mouseMovePointer.GetComponentsInChildren<ParticleSystem>();
				if (!effects.IsEmpty()) {
					foreach (var item in effects) {
						item.gameObject.SetActive(false);
					}
				}
				var anim = _mouseMovePointer.GetComponentInChildren<Animator>();
				if (anim != null) {
					anim.enabled = false;
				}

				//放个指示特效
				Action<Vector3> showTapEffect = delegate(Vector3 worldPosition)
				{
					var effectObject = APIGame.Instance().GetTapEffect();
					effectObject.transform.position = worldPosition;
					if (effectObject.activeSelf){
						effectObject.SetActive(false);
					}
					effectObject.SetActive(true);
				};
				
				// For deck items, the drag starts from the item's frame image instead of its root
				// object.
				var deckItem = startTarget.GetComponent<DeckItem>();
				if (deckItem != null) {
					startTarget = deckItem.frameImage.gameObject;
				}

				var pointerTf = _mouseMovePointer.transform;
				pointerTf.SetParent(APIGame.viewManager.CanvasFrontContainer, false);
				pointerTf.position = startTarget.transform.position;
				pointerTf.localRotation = Quaternion.Euler(0, 0, rotation);
				DOTween.Sequence().AppendCallback(() => showTapEffect(startTarget.transform.position))
				.Append(pointerTf.DOMove(endTarget.transform.position, 1.5f).SetEase(Ease.OutCubic))
				.AppendCallback(() => showTapEffect(endTarget.transform.position))
				.AppendInterval(0.5f)
				.SetLoops(-1, LoopType.Restart);
			});
		}, 0.3f, true);
	}

	static void RemoveMouseMoveGuide()
	{
		if (_mouseMovePointer)
		{
			Destroy(_mouseMovePointer);
			_mouseMovePointer = null;
		}
	}
}
