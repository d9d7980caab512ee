/*
 * Weak guides are started and finished through two int events on the shared eventGo object, which
 * Awake subscribes to. A start picks the first row of that serverId in the id-sorted table and
 * then walks the following rows while the serverId stays the same. Each step runs through
 * ShowGuide, then Update polls by name until every click target exists, puts the click script on
 * the first target and waits for the click event, while a pointer follows that target. StopGuide
 * is the one reset path, used on completion, on replacement, when the target is lost and on
 * destroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using superFunction;
using superTween;
using publicTools;
using gameObjectFactory;

/// <summary>
/// 弱引导管理器: the hints shown after the tutorial. A screen asks for a weak guide by its number
/// ("guideWeakEventName"); if the player has not done it yet, its steps (new_guide_weak rows with that serverId)
/// run one after the other: a step may raise an event (talk, intro) and point at a UI object with a pointer until
/// it is clicked. Nothing is blocked. A guide is recorded as done (ActorStatus.guideWeakIndexList) at its step
/// marked updateServerId, or when a screen says it is no longer needed ("guideWeakFinishEventName").
/// </summary>
public class GuideWeakManager : MonoBehaviour
{
	// ------------事件通知定义--------------------

	private static GameObject m_eventGo;	//事件管理器单例

	/// <summary>
	/// Senders dispatch the guide events on this object and Awake listens on it; the getter makes
	/// it on first use, and again after Clear.
	/// </summary>
	public static GameObject eventGo
	{
		get
		{
			if (m_eventGo == null)
			{
				m_eventGo = new GameObject("GuideWeakManagerEventGo");
			}
			return m_eventGo;
		}
	}

	/// <summary>
	/// 是否正在弱引导中
	/// </summary>
	public static bool inGuiding
	{
		get;
		private set;
	}

	public static void Clear()
	{
		if (m_eventGo != null)
		{
			Destroy(m_eventGo);
			m_eventGo = null;
		}
		inGuiding = false;
	}

	public const string GUIDE_WEAK_EVENT = "guideWeakEventName"; //开始一个弱引导，参数为引导编号
	public const string GUIDE_WEAK_FINISH_EVENT = "guideWeakFinishEventName"; //弱引导已不需要，记为完成
	public const string GUIDE_WEAK_CLICK = "guideWeakClick"; //引导对象被点击

	// -------------------------------

	private List<NewGuideWeak> dataList;
	/// <summary>
	/// -1 while no guide runs; otherwise the index in dataList of the step shown now.
	/// </summary>
	private int nowIndex = -1;
	private List<GameObject> clickTargets;// 可点击的对象集合
	private string clickTargetName; // 需要点击的对象名称
	private GameObject mask;//指示对象
	private GuideWeakEvent guideWeakEvent;//管理事件操作
	/// <summary>
	/// Id of the pending delayed ShowMask call, or -1 when none is pending; HideMask cancels it.
	/// </summary>
	private int maskShowTweenID = -1;

//==========================Mono方法==========================

	void Awake()
	{
		dataList = DataHelper.GetNewGuideWeakList() ?? new List<NewGuideWeak>();
		// GuideSuccess moves to the next step by index and stops at the first row with another
		// serverId, so a guide's steps must lie next to each other in id order.
		dataList.Sort((a, b) => a.id.CompareTo(b.id));
		guideWeakEvent = new GuideWeakEvent();
		guideWeakEvent.Start();
		SuperFunction.Instance.AddEventListener<int>(eventGo, GUIDE_WEAK_EVENT, OnGuideWeakEvent);
		SuperFunction.Instance.AddEventListener<int>(eventGo, GUIDE_WEAK_FINISH_EVENT, OnGuideWeakFinishEvent);
	}

	void OnDestroy()
	{
		StopGuide();
	}

//===================功能函数===================

	private static bool IsFinished(int id)
	{
		// A null list means no weak guide is recorded as done yet.
		var list = GameData.actor.actorStatus.guideWeakIndexList;
		return list != null && list.Contains(id);
	}

	/* 记录弱引导完成
	 */
	private static void SetFinished(int id)
	{
		var status = GameData.actor.actorStatus;
		if (status.guideWeakIndexList == null)
		{
			status.guideWeakIndexList = new List<int>();
		}
		if (!status.guideWeakIndexList.Contains(id))
		{
			status.guideWeakIndexList.Add(id);
			// Refresh runs only when the id is new, so a repeated finish for the same guide
			// changes nothing.
			status.Refresh();
		}
	}

	/* 开始一个弱引导; not while the tutorial runs; it takes the place of a weak guide not done (that one shows again)
	 */
	private void OnGuideWeakEvent(int _index, int id)
	{
		if (!GuideManager.guideIndexIsOver || IsFinished(id))
		{
			return;
		}
		// Because the list is sorted, this finds the lowest-id row of that guide, which is its
		// first step.
		int index = dataList.FindIndex((item) => item.serverId == id);
		if (index < 0)
		{
			return;
		}
		// The running guide loses its targets, pointer and click listener before the new one
		// starts, and it is not marked done.
		StopGuide();
		Log.Debug("GuideWeak start:", id);
		nowIndex = index;
		inGuiding = true;
		ShowGuide();
	}

	private void OnGuideWeakFinishEvent(int _index, int id)
	{
		SetFinished(id);
		// A finish for a guide other than the running one is only recorded.
		if (nowIndex >= 0 && dataList[nowIndex].serverId == id)
		{
			StopGuide();
		}
	}

	/* 显示引导
	 */
	private void ShowGuide()
	{
		NewGuideWeak nowData = dataList[nowIndex];
		if (!string.IsNullOrEmpty(nowData.dispatchEventName))
		{
			// The step's event is raised before its targets are searched, so a talk or intro can
			// open while the pointer waits.
			SuperFunction.Instance.DispatchEvent(gameObject, nowData.dispatchEventName, nowData.dispatchEventData);
		}
		if (!string.IsNullOrEmpty(nowData.clickUITarget))
		{
			clickTargetName = nowData.clickUITarget;
		}
		else
		{
			// A step without a click target completes on the next call of NextFrameCall, so a
			// chain of such steps moves on one step at a time.
			SuperTween.Instance.NextFrameCall(GuideSuccess);
		}
	}

	/* 寻找需要点击的对象
	 */
	void Update()
	{
		if (!string.IsNullOrEmpty(clickTargetName))
		{
			var validTargets = new List<GameObject>();
			// The target names are separated by ';' and are searched every frame until all of them
			// exist; for example "A;B" waits until both are found. GameObject.Find only finds
			// active objects.
			var gos = clickTargetName.Split(';');
			foreach (var goName in gos)
			{
				GameObject go = GameObject.Find(goName);
				if (go != null)
				{
					validTargets.Add(go);
				}
			}
			if (validTargets.Count == gos.Length)
			{
				Log.Debug("guide weak has found gameObjects:" + clickTargetName);
				clickTargets = validTargets;
				clickTargetName = string.Empty;
				// Only the first target gets the click script; the other names only decide when
				// the step may begin.
				clickTargets.First().AddComponent<GuideWeakClickScript>();
				SuperFunction.Instance.AddOnceEventListener(gameObject, GUIDE_WEAK_CLICK, UIClickEnd);

				NewGuideWeak nowData = dataList[nowIndex];
				if (nowData.showMaskDelay >= 0)
				{
					// A negative delay means the step shows no pointer.
					maskShowTweenID = SuperTween.Instance.DelayCall(nowData.showMaskDelay, ShowMask);
				}
			}
		}
		// If the first target is destroyed or hidden, the guide stops without being recorded as
		// done.
		if (clickTargets != null && (clickTargets.First() == null || !clickTargets.First().activeInHierarchy))
		{
			StopGuide(); // its screen is left: not done, it shows again there
		}
		if (mask != null && mask.activeSelf && clickTargets != null)
		{
			UpdateMaskPos();
		}
	}

	/* 显示指示
	 */
	private void ShowMask()
	{
		maskShowTweenID = -1;
		if (mask == null)
		{
			mask = new GameObject("GuideWeakManagerMask", typeof(RectTransform));
			mask.transform.SetParent(APIGame.viewManager.CanvasFrontContainer, false);
			// The pointer arrives asynchronously; GetPointer destroys it if the mask has been
			// destroyed in the meantime.
			GameObjectFactory.Instance.GetGameObject("ui_pointer", GetPointer);
		}
		if (!mask.activeSelf)
		{
			mask.SetActive(true);
		}
		mask.transform.localRotation = Quaternion.Euler(0, 0, dataList[nowIndex].maskRotation);
		// Making the mask the last child draws it above the other children of the front canvas.
		mask.transform.SetAsLastSibling();
		UpdateMaskPos();
	}

	void GetPointer(GameObject _go)
	{
		if (mask == null)
		{
			Destroy(_go);
			return;
		}
		_go.transform.SetParent(mask.transform, false);
	}

	private void HideMask()
	{
		if (maskShowTweenID != -1)
		{
			SuperTween.Instance.Remove(maskShowTweenID);
			maskShowTweenID = -1;
		}
		if (mask != null && mask.activeSelf)
		{
			mask.SetActive(false);
		}
	}

	/* 指示跟随点击对象
	 */
	void UpdateMaskPos()
	{
		var primaryTarget = clickTargets.First();
		if (primaryTarget == null)
		{
			return;
		}
		Vector2 canvasSize = APIGame.viewManager.CanvasFrontContainer.sizeDelta;
		RectTransform targetRect = primaryTarget.transform as RectTransform;
		// For a UI target the centre of its rect is used, since the pivot may not lie at the
		// centre.
		Vector3 worldPosition = targetRect != null ? primaryTarget.transform.TransformPoint(targetRect.rect.center) : primaryTarget.transform.position;
		// The world point becomes an anchored position on the front canvas, seen through the front
		// UI camera.
		Vector2 pos = PublicTools.WorldPositionToCanvasPosition(BaseView.FrontUiCanvas.worldCamera, canvasSize, worldPosition);
		(mask.transform as RectTransform).anchoredPosition = pos;
	}

	/* 点中了引导对象
	 */
	private void UIClickEnd(int _index)
	{
		// The pointer and the click scripts go first, so the next step, shown a frame later,
		// starts with no old targets.
		HideMask();
		ClearTargets();
		SuperTween.Instance.NextFrameCall(GuideSuccess);
	}

	private void ClearTargets()
	{
		if (clickTargets != null)
		{
			foreach (var target in clickTargets)
			{
				if (target == null)
				{
					continue;
				}
				GuideWeakClickScript clickScript = target.GetComponent<GuideWeakClickScript>();
				if (clickScript)
				{
					Destroy(clickScript);
				}
			}
		}
		clickTargets = null;
		clickTargetName = string.Empty;
	}

	/* 完成一步引导
	 */
	void GuideSuccess()
	{
		if (nowIndex < 0)
		{
			return;
		}
		NewGuideWeak preData = dataList[nowIndex];
		// A guide may be recorded as done at a middle step; its later steps still run in this
		// session.
		if (preData.updateServerId)
		{
			SetFinished(preData.serverId);
		}
		nowIndex++;
		// For example, with rows whose serverIds are 5, 5, 7 and with nowIndex at 1, index 2 holds
		// 7, so the guide stops.
		NewGuideWeak nowData = nowIndex >= dataList.Count ? null : dataList[nowIndex];
		if (nowData == null || nowData.serverId != preData.serverId)
		{
			Log.Debug("GuideWeak over:", preData.serverId);
			StopGuide();
		}
		else
		{
			ShowGuide();
		}
	}

	/* 结束当前弱引导
	 */
	private void StopGuide()
	{
		// Read before nowIndex is reset, so that inGuiding only changes when this manager was
		// actually guiding.
		bool wasGuiding = nowIndex >= 0;
		HideMask();
		ClearTargets();
		if (mask != null)
		{
			Destroy(mask);
			mask = null;
		}
		// Drops the once-listener when a guide stops before its target is clicked.
		SuperFunction.Instance.RemoveEventListener(gameObject, GUIDE_WEAK_CLICK);
		nowIndex = -1;
		if (wasGuiding)
		{
			inGuiding = false;
		}
	}
}
