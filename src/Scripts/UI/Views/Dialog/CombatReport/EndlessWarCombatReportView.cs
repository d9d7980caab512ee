/*
 * Shows the endless-war combat result dialog. Init caches widgets from uiComponents by index and
 * takes the shared combat report view model. RefreshData then turns the passed dashboard into the
 * chapter VO that every later step reads. RefreshView, reached through AddEffectToView, clears the
 * old title effect, plays a new one whose text depends on chapter status, fills or reuses boss
 * card slots, and starts a coroutine that slides the cards in; the button row appears after one
 * second. Closing ends the combat and asks the view model to open the endless war main view.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndlessWarCombatReportView : Dialog
{
    public const string UI_RES_NAME = "EndlessWarCombatReportPanel";

    private Button _repeatBtn;
    private Button _shareBtn;
    private Button _endBtn;
    private Text _endBtnText;
    private GameObject _backgroundAnimation;
    private GameObject _bossList;
    private GameObject _btnList;
    private GameObject _shareBox;

    private GameObject _bossItem;

    CombatReportViewModel _viewModel;
    EndlessChapterVO _endlessChapterVo;

    public EndlessWarCombatReportView()
    { }

    public override void Init()
    {
        base.Init();
        InitCompnent();
        InitStaticalLabel();

        _viewModel = APIGame.viewModelManager.combatReportViewModel;
    }

    public override void RefreshData(object data)
    {
        base.RefreshData(data);
        // Data that is not an ActorEndlessDashboard reaches the view model as null through the as
        // cast.
        _endlessChapterVo = _viewModel.GetEndlessWarCombatReport(data as ActorEndlessDashboard);
    }

    public virtual void OnEnter()
    {
        base.OnEnter();
        APIGame.audioManager.SetBGMVolume(0.2f, false);
    }

    public override void AddEffectToView()
    {
        RefreshView();
    }

    public void RefreshView()
    {
        // Removing the previous effect first keeps repeated refreshes from stacking title effects.
        Clean();
        PlayTitleEffect();
        // This must run before the coroutine starts, because the coroutine reads child slots by
        // boss index.
        UpdateBossList();
        base.StartCoroutine(PlayBossCardAnimation());

        Utils.SetTimeout(() => { _btnList.SetActive(true); }, 1f, true);
    }

    private void PlayTitleEffect()
    {
        System.Action<Transform> cb = (_tf) =>
        {
            UIText tx = _tf.GetComponentInChildren<UIText>();
            // A chapterStatus above 1 selects COMBAT_RESULT_003, and any other value selects
            // COMBAT_RESULT_009.
            if (_endlessChapterVo.chapterStatus > 1)
            {
                tx.text = APIGame.LOC_TEXT("COMBAT_RESULT_003");
            }
            else
            {
                tx.text = APIGame.LOC_TEXT("COMBAT_RESULT_009");
            }
        };
        this.ShowUIEffect("ui_endless_war_report", "ui_endless_war_report", _backgroundAnimation.transform,
            "ui_effect", cb, "FontUI");
    }

    private void UpdateBossList()
    {
        List<BossVO> bossList = _endlessChapterVo.bosses;
        // Existing children are reused as slots, and only bosses beyond that count get a new
        // instance cloned from the _bossItem template.
        int creatBossCount = _bossList.transform.childCount;
        int i = 0;

        foreach (var bossVo in bossList)
        {
            GameObject bossItem = null;

            if (i < creatBossCount)
            {
                bossItem = _bossList.transform.GetChild(i).gameObject;
            }
            else
            {
                bossItem = Object.Instantiate<GameObject>(_bossItem, _bossList.transform) as GameObject;
            }
            // Slots start hidden and with their animator off, so that PlayBossCardAnimation can
            // reveal them one at a time.
            bossItem.SetActive(false);
            
            var anim = bossItem.GetComponentInChildren<Animator>();
            anim.enabled = false;
            var bossCard = bossItem.GetComponent<BossCard>();
            // The BossCard component is added and initialized only the first time a slot is used.
            if (bossCard == null)
            {
                bossCard = bossItem.AddComponent<BossCard>();
                bossCard.Initialize();
            }
            bossCard.UpdatePrafab(bossVo);
            i++;
        }

        // Slots left over from an earlier, longer boss list are hidden.
        for (; i < creatBossCount; i++)
        {
            _bossList.transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Lays cards out in rows of five, 138 units apart (133 + 5), with rows 159 units apart (154 +
    /// 5). Each card starts at x = 500 and slides to its column in 0.1 s, and the next card follows
    /// 0.1 s later. For example, after the fifth card bossIndex is 5, so offsetX resets to 0 and
    /// offsetY becomes -159, which puts the sixth card at (0, -159).
    /// </summary>
    private IEnumerator PlayBossCardAnimation()
    {
        var bossList = _endlessChapterVo.bosses;
        int bossCount = bossList.Count;
        int bossIndex = 0;
        int row = 1;

        float offsetX = 0;
        float offsetY = 0;
        while (bossIndex < bossCount)
        {
            var bossGo = _bossList.transform.GetChild(bossIndex).gameObject;
            bossGo.SetActive(true);
            bossGo.transform.localPosition = new Vector3(500, offsetY, 0);
            bossGo.transform.DOLocalMoveX(offsetX, 0.1f).OnComplete(() =>
            {
                BossCard bossCard = bossGo.GetComponent<BossCard>();
                var animator = bossGo.GetComponentInChildren<Animator>();
                // The animator runs only for cards whose BossCard is not active, and ChangeGrey is
                // applied 0.82 s after the card lands.
                animator.enabled = !bossCard.active;
                Utils.SetTimeout(() =>
                {
                    bossCard.ChangeGrey();
                }, 0.82f, true);
            });
            bossIndex++;
            if (bossIndex < 5 * row)
            {
                offsetX += 133 + 5;
            }
            else 
            {
                offsetX = 0;
                offsetY = -(row * 154 + row * 5);
                row++;
            }
            yield return new WaitForSeconds(0.1f);
        }
        yield return null;
    }


    private void Clean()
    {
        _btnList.SetActive(false);
        this.DestroyUIEffect("ui_endless_war_report");
    }

    public override void Close(GameObject closeBtnGo = null)
    {
        base.Close(closeBtnGo);
        // The combat is ended after the dialog closes, and then control returns to the endless war
        // main view.
        SingletonBase<CombatLogic>.GetInstance().EndCombat();

        _viewModel.OpneEndlessWarMainView();
    }

    private void ShareCombatReport(GameObject go)
    {
        // Both the share handler and the replay handler show the same localized toast for 2
        // seconds.
        Toast.Show(
            APIGame.LOC_TEXT("HERO_DETAIL_VIEW_003"), 2, UITextStyleType.FONT_STYLE_41);
    }

    private void ReplayReport(GameObject go)
    {
        Toast.Show(
            APIGame.LOC_TEXT("HERO_DETAIL_VIEW_003"), 2, UITextStyleType.FONT_STYLE_41);
    }

    /// <summary>
    /// 添加监听器
    /// </summary>
    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_endBtn).onClick = (UIEventTrigger.VoidDelegate) this.Close;
        UIEventTrigger.Get(_shareBtn).onClick = (UIEventTrigger.VoidDelegate)this.ShareCombatReport;
        UIEventTrigger.Get(_repeatBtn).onClick = (UIEventTrigger.VoidDelegate)this.ReplayReport;
    }

    /// <summary>
    /// 移除监听器
    /// </summary>
    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_endBtn).onClick = null;
        UIEventTrigger.Get(_shareBtn).onClick = null;
        UIEventTrigger.Get(_repeatBtn).onClick = null;
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    public void InitCompnent()
    {
        // These indexes must match the order of the prefab's uiComponents arrays. The repeat and
        // share buttons start hidden, and objs[4] is the template that UpdateBossList clones.
        _repeatBtn = uiComponents.buttons[0];
        _repeatBtn.gameObject.SetActive(false);
        _shareBtn = uiComponents.buttons[1];
        _shareBtn.gameObject.SetActive(false);
        _endBtn = uiComponents.buttons[2];
        _endBtnText = uiComponents.texts[0];
        _backgroundAnimation = uiComponents.objs[0];
        _bossList = uiComponents.objs[1];
        _btnList = uiComponents.objs[2];
        _shareBox = uiComponents.objs[3];
        _bossItem = uiComponents.objs[4];
    }

    private void InitStaticalLabel()
    {
        _endBtnText.text = APIGame.LOC_TEXT("BUTTON_023");
    }
}
