/*
 * Shows the trial tower as a vertical scroll list that recycles five cells around the scroll
 * position. Init builds the cell pool from one template, sizes the scroll content from the trial
 * count, and subscribes Refresh to the trial view model. Refresh picks the chapter to centre on,
 * sets the scroll position and forces a cell redraw. After that, Update redraws only when the
 * nearest index changes. ReturnToView either refreshes directly or, when a new chapter has
 * appeared, tweens the scroll to it before applying the new dashboard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TowerView : FullScreenWindowView
{
	public const string UI_RES_NAME = "TowerPanel";
	private ScrollRect rr;
	/// <summary>
	/// Vertical spacing per cell; cell k is placed at y = k * CELL_HEIGHT inside the content.
	/// </summary>
	const float CELL_HEIGHT = 321f;
	/// <summary>
	/// Extra offset above the last cell where the top decoration is placed; see SetMaxNum.
	/// </summary>
	const float TOP_FIX = 251f;
	const float MOVE_SPEED = 3f;
	/// <summary>
	/// Number of neighbour cells kept on each side of the centre cell; together with the centre
	/// slot this gives the five-slot pool.
	/// </summary>
	const int FILL_CELL_NUM = 2;
	private int maxNum;
	private int num;
	/// <summary>
	/// Normalized scroll distance between adjacent cells, 1/(num-1); halfStep is the rounding
	/// threshold RefreshCell uses.
	/// </summary>
	private float step;
	private float halfStep;
	/// <summary>
	/// Pool slots: 0 and 1 sit below the centre, 2 is the centre, and 3 and 4 sit above.
	/// </summary>
	private TowerCell[] gos;
	private RectTransform top;
	private RectTransform bottom;
	private Dictionary<int, Trial> dataDic;
	private List<Trial> dataList;
	private Text challengeNum;
	private int maxChallengeNum;

	public TowerView () {
	}

	public override void Init ()
	{
		base.Init ();

		dataDic = DataHelper.GetTrialDic ();
		dataList = new List<Trial> ();
		foreach (Trial t in dataDic.Values) {
			dataList.Add (t);
		}

		this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL;

		rr = this.uiComponents.objs [0].GetComponent<ScrollRect> ();

		gos = new TowerCell[5];
		// The template gets TowerCell before it is cloned, so each clone already carries the
		// component that GetComponent reads below.
		gos [2] = this.uiComponents.objs [1].AddComponent<TowerCell> ();
		gos [2].Init (dataList);
		for (int i = 0; i < 2; i++) {
			GameObject go = MonoBehaviour.Instantiate (this.uiComponents.objs [1]) as GameObject;
			go.transform.SetParent (this.uiComponents.objs [1].transform.parent, false);
			TowerCell tc = go.GetComponent<TowerCell> ();
			tc.Init (dataList);
			gos [i] = tc;
		}
		for (int i = 0; i < 2; i++) {
			GameObject go = MonoBehaviour.Instantiate (this.uiComponents.objs [1]) as GameObject;
			go.transform.SetParent (this.uiComponents.objs [1].transform.parent, false);
			TowerCell tc = go.GetComponent<TowerCell> ();
			tc.Init (dataList);
			gos [2 + i + 1] = tc;
		}

		top = this.uiComponents.objs [4].transform as RectTransform;
		bottom = this.uiComponents.objs [5].transform as RectTransform;

		challengeNum = uiComponents.texts[0];

		SetMaxNum (dataDic.Count);
		SetNum (dataDic.Count);

		APIGame.viewModelManager.trialViewModel.ChangeHandler += Refresh;
		APIGame.eventManager.Register (EventNotifyType.VIEW_STACK_CHANGED,
			(stackTopView) => {
				if (stackTopView as BaseView == this) {
					APIGame.eventManager.Dispatcher(EventNotifyType.HEADER_TEXT_CHANGED,APIGame.LOC_TEXT("TRIAL_001"));
				}
			}
		);
		maxChallengeNum = Convert.ToInt32 (DataHelper.GetConfigValue ("TRIAL_DAILY_CHALLENGE_CHANCE"));
	}

	public override void RefreshData(object data) {
		Refresh ();

		Action func = ()=> {
            superFunction.SuperFunction.Instance.DispatchEvent <int>(GuideWeakManager.eventGo, "guideWeakEventName", 12);
        };
        superTween.SuperTween.Instance.NextFrameCall(func);     
    }

	private void Refresh() {
		int index;
		// With a battle chapter set, index counts the trial keys found in the dashboard before the
		// one whose chapterId matches. If none matches, index ends as the number of matched keys.
		if (APIGame.viewModelManager.trialViewModel.dashboard.battleChapterId != 0) {
			index = 0;
			Dictionary<int, Trial>.KeyCollection keys = dataDic.Keys;
			foreach(int key in keys) {
				ActorTrialChapterVO tmp;
				if (APIGame.viewModelManager.trialViewModel.dashboard.chapters.TryGetValue(key, out tmp)) {
					if (tmp.chapterId == APIGame.viewModelManager.trialViewModel.dashboard.battleChapterId) {
						break;
					}
					index++;
				}
			}
		} else {
			// Otherwise the view centres on the last chapter the dashboard holds.
			index = APIGame.viewModelManager.trialViewModel.dashboard.chapters.Count - 1;
		}
		// For example, 5 trials give step 0.25, so index 2 scrolls to 0.5.
		rr.verticalNormalizedPosition = index * step;

		// The redraw is forced because the data may have changed even when the centre index has
		// not.
		RefreshCell (true);

		challengeNum.text = APIGame.LOC_TEXT ("TRIAL_002", ChallengageTimeLeft());
	}

	public int ChallengageTimeLeft()
	{
		// Daily allowance plus bonus minus the challenges already used; for example 3 + 1 - 2
		// leaves 2.
		return maxChallengeNum + APIGame.viewModelManager.trialViewModel.dashboard.bonusChance - APIGame.viewModelManager.trialViewModel.dashboard.dailyChallengeCount;
	}

	float lastPos = -1;
	int lastIndex = -1;

	void Update() {
		// Polls the scroll position every frame, and RefreshCell skips the redraw unless the
		// nearest index changed.
		if (rr.verticalNormalizedPosition != lastPos) {
			lastPos = rr.verticalNormalizedPosition;
			RefreshCell(false);
		}
	}
 
	/// <param name="_force">If set to <c>true</c> refresh cell immediately.</param>
	private void RefreshCell(bool _force = false) {
		if (num > 1) {
			for (int i = 0; i < num; i++) {
				// Picks the first index whose midpoint threshold lies above the position, which is
				// the nearest cell. With step 0.25, position 0.3 fails the 0.125 check and passes
				// 0.375, giving 1. A position past the last threshold matches nothing and keeps
				// lastIndex.
				if (rr.verticalNormalizedPosition < i * step + halfStep) {
					if (_force || i != lastIndex) {
						lastIndex = i;
						RefreshCellReal ();
					}
					break;
				}
			}
		} else {
			if (_force || lastIndex != 0) {
				lastIndex = 0;
				RefreshCellReal ();
			}
		}
	}

	private void RefreshCellReal() {
		bool _isVisibleBottom = false;
		int curIdx;
		for (int i = 0; i < FILL_CELL_NUM; i++) {
			// Slots 0 and 1 show lastIndex-2 and lastIndex-1. Near the bottom these go negative,
			// so the slot is hidden and the bottom decoration is shown instead.
			curIdx = lastIndex - FILL_CELL_NUM + i;
			if (curIdx > -1) {
				gos [i].gameObject.SetActive (true);
				(gos [i].transform as RectTransform).anchoredPosition = new Vector2 (0, curIdx * CELL_HEIGHT);
				gos [i].Refresh (curIdx);
			} else {
				gos [i].gameObject.SetActive (false);
				_isVisibleBottom = true;
			}
		}
		bottom.gameObject.SetActive (_isVisibleBottom);
		(gos [FILL_CELL_NUM].transform as RectTransform).anchoredPosition = new Vector2 (0, lastIndex * CELL_HEIGHT);
		gos [FILL_CELL_NUM].Refresh (lastIndex);

		bool _isVisibleTop = false;
		for (int i = 0; i < FILL_CELL_NUM; i++) {
			// Slots 3 and 4 show lastIndex+1 and lastIndex+2. Indices at or past maxNum are hidden
			// and the top decoration is shown.
			curIdx = lastIndex + i + 1;
			if (curIdx < maxNum) {
				gos [FILL_CELL_NUM + i + 1].gameObject.SetActive (true);
				(gos [FILL_CELL_NUM + i + 1].transform as RectTransform).anchoredPosition = new Vector2 (0, curIdx * CELL_HEIGHT);
				gos [FILL_CELL_NUM + i + 1].Refresh (curIdx);
			} else {
				gos [FILL_CELL_NUM + i + 1].gameObject.SetActive (false);
				_isVisibleTop = true;
			}
		}
		top.gameObject.SetActive (_isVisibleTop);

		// Keeps the top decoration first among its siblings so it draws behind the cells.
		top.transform.SetAsFirstSibling ();
	}

	private void SetMaxNum(int _maxNum) {
		maxNum = _maxNum;
		// For example, 5 trials place the top piece at 4 * 321 + 251 = 1535.
		top.anchoredPosition = new Vector2 (top.anchoredPosition.x, (maxNum - 1) * CELL_HEIGHT + TOP_FIX);
	}

	private void SetNum(int _num) {
		num = _num;
		rr.content.sizeDelta = new Vector2 (rr.content.sizeDelta.x, CELL_HEIGHT * num);
		if (num > 1) {
			// Dividing by num-1 maps the last cell to position 1. A num of 0 or 1 gives step 0,
			// and RefreshCell then uses index 0.
			step = 1f / (num - 1);
		} else {
			step = 0;
		}
		halfStep = step * 0.5f;
	}

	public void ReturnToView(ActorTrialDashboard _dashboard) {
		// An incoming dashboard with more chapters than the current one means a new chapter was
		// unlocked.
		if (APIGame.viewModelManager.trialViewModel.dashboard.chapters.Count < _dashboard.chapters.Count) {
			Debug.Log ("ReturnToView  open new chapter!");

            // Refreshes with the old dashboard first so the tween starts from the current chapter.
            Refresh ();

            // The target is the last chapter of the incoming dashboard.
            int secondToLast = _dashboard.chapters.Count - 1;
			float targetValue = secondToLast * step;
            // Blocks UI raycasts while the scroll animates.
            superGraphicRaycast.SuperGraphicRaycast.SetIsOpen(false,"TowerView.ReturnToView");
            Action<float> updateFun =(float _value) => {
                rr.verticalNormalizedPosition = _value;
            };
            // The new dashboard is applied only after the 0.5 s tween ends; the centre cell then
            // plays its unlock.
            Action completeFun = () => {
                APIGame.viewModelManager.trialViewModel.UpdateDashboard (_dashboard);
                Refresh ();
                gos[2].Unlock();
            };

             superTween.SuperTween.Instance.To(rr.verticalNormalizedPosition, targetValue, 0.5f, updateFun, completeFun);
        } else {
			Debug.Log ("ReturnToView  old!");
            APIGame.viewModelManager.trialViewModel.UpdateDashboard (_dashboard);
			Refresh();
		}
	}
};
