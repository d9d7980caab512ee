/*
 * Shows one floor of the tower list. Init stores the child references and the trial list, and must
 * run before Refresh. Refresh(num) shows trial num and sets its state from the dashboard: a
 * chapter missing from the dashboard is locked; with no battle running, any listed chapter opens;
 * while a battle is running, only that chapter opens and the others show a toast. Unlock plays an
 * unlock animation, and its "end" event turns raycasting back on and shows an alert.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TowerCell : MonoBehaviour
{
    private GameObject body;
    private GameObject bodyBottom;
    private Text levelText;
    private GameObject clickBg;
    private GameObject closeGo;
    private GameObject openLocker;
    private GameObject openEffect;
    private GameObject openEffect2;

    private List<Trial> dataList;

    private GameObject unlocker;
    

    public void Init(List<Trial> _dataList)
    {
        UIComponents components = GetComponent<UIComponents>();
        body = components.objs[0];
        bodyBottom = components.objs[1];
        levelText = components.texts[0];
        clickBg = components.objs[2];
        closeGo = components.objs[3];
        openLocker = components.objs[4];
        openEffect = components.objs[5];
        openEffect2 = components.objs[6];
        unlocker = components.objs[7];
        dataList = _dataList;
    }

    private int num;
    /// <summary>
    /// Floor 0 shows the base graphic instead of the body, and the label is 1-based, so num 0 reads
    /// as floor 1.
    /// </summary>
    public void Refresh(int _num)
    {
        num = _num;
        if (num == 0)
        {
            body.SetActive(false);
            bodyBottom.SetActive(true);
        }
        else
        {
            body.SetActive(true);
            bodyBottom.SetActive(false);
        }

        levelText.text = APIGame.LOC_TEXT("TRIAL_004", num + 1);

        Trial trial = dataList[num];
        ActorTrialChapterVO vo;
        // Chapters not in the dashboard are locked. battleChapterId 0 means no battle is running.
        if (APIGame.viewModelManager.trialViewModel.dashboard.chapters.TryGetValue(trial.chapterId, out vo))
        {
            if (APIGame.viewModelManager.trialViewModel.dashboard.battleChapterId != 0)
            {
                // The chapter in battle gets the active effect and opens normally; other listed
                // chapters get the idle effect and only show a toast.
                if (APIGame.viewModelManager.trialViewModel.dashboard.battleChapterId == vo.chapterId)
                {
                    UIEventTriggerInScrollRect.Get(clickBg).onClick = Click;
                    closeGo.SetActive(false);
                    openLocker.SetActive(true);
                    openEffect.SetActive(true);
                    openEffect2.SetActive(false);
                }
                else
                {
                    UIEventTriggerInScrollRect.Get(clickBg).onClick = ClickOthers;
                    closeGo.SetActive(false);
                    openLocker.SetActive(true);
                    openEffect.SetActive(false);
                    openEffect2.SetActive(true);
                }
            }
            else
            {
                UIEventTriggerInScrollRect.Get(clickBg).onClick = Click;
                closeGo.SetActive(false);
                openLocker.SetActive(true);
                openEffect.SetActive(false);
                openEffect2.SetActive(true);
            }
        }
        else
        {
            UIEventTriggerInScrollRect.Get(clickBg).onClick = ClickClose;
            closeGo.SetActive(true);
            openLocker.SetActive(false);
            openEffect.SetActive(false);
            openEffect2.SetActive(false);
        }
    }

    /// <summary>
    /// A chapter opens only while ChallengageTimeLeft on TowerView is not 0; otherwise a toast
    /// explains why, and the chapter view is not opened.
    /// </summary>
    private void Click(GameObject _go)
    {
        if (APIGame.viewManager.GetView<TowerView>().ChallengageTimeLeft() == 0)
        {
            Toast.Show(APIGame.LOC_TEXT("TRIAL_007"), 2.0f);
            return;
        }

        Trial trial = dataList[num];
        APIGame.viewManager.ShowView<TowerLevelView>(trial.chapterId);
    }

    private void ClickClose(GameObject _go)
    {
        Toast.Show(APIGame.LOC_TEXT("TRIAL_005"), 2.0f);
    }

    private void ClickOthers(GameObject _go)
    {
        Toast.Show(APIGame.LOC_TEXT("TRIAL_006"), 2.0f);
    }

    /// <summary>
    /// The one-shot listener is registered before the unlocker is activated, so an "end" event
    /// fired as it starts is not missed.
    /// </summary>
    public void Unlock()
    {
        superFunction.SuperFunction.Instance.AddOnceEventListener(unlocker, "end", UnlockOver);
        unlocker.SetActive(true);
    }

    /// <summary>
    /// Raycasts are re-enabled under the same key, "TowerView.ReturnToView", before the alert is
    /// shown.
    /// </summary>
    private void UnlockOver(int _index)
    {
        unlocker.SetActive(false);
        superGraphicRaycast.SuperGraphicRaycast.SetIsOpen(true, "TowerView.ReturnToView");
        TipContent tip = TipContent.CreateAlertTip(APIGame.LOC_TEXT("TRIAL_009"), APIGame.LOC_TEXT("BUTTON_011"));
        SmallWindowView.Show(tip);
    }
}
