/*
 * Runs a two-step rating prompt. The player first answers like or dislike, and each answer swaps
 * in its own pair of follow-up buttons and prompt text. Like leads to refuse or thumbs-up, and
 * thumbs-up calls UIUtils.ShowGuideScore. Dislike leads to next or advise, and advise calls
 * UIUtils.ShowHelpShift(0). Every final choice closes the dialog, and OnEnter restores the first
 * step. Button handlers are attached in AddListener and cleared in RemoveListener.
 */
using UnityEngine;

public class GuideScoreView : BigDialog
{
    public const string UI_RES_NAME = "GuideScorePanel";

    private UIText _descriableText;

    private UIText _likeText;
    private UIText _dislikeText;
    private UIText _refuseText;
    private UIText _thumbsUpText;
    private UIText _adviseText;
    private UIText _nextText;

    private UIButton _likeButton;
    private UIButton _dislikeButton;
    private UIButton _refuseButton;
    private UIButton _thumbsUpButton;
    private UIButton _adviseButton;
    private UIButton _nextButton;

    public GuideScoreView()
    {
    }

    public override void Init()
    {
        base.Init();

        InitComponent();
    }

    private void InitComponent()
    {
        // Buttons and texts are bound by fixed index in the prefab's component lists. Texts 0 to 5
        // label the button with the same index, and texts[6] is the prompt line.
        _likeButton = uiComponents.buttons[0] as UIButton;
        _dislikeButton = uiComponents.buttons[1] as UIButton;
        _refuseButton = uiComponents.buttons[2] as UIButton;
        _thumbsUpButton = uiComponents.buttons[3] as UIButton;
        _adviseButton = uiComponents.buttons[4] as UIButton;
        _nextButton = uiComponents.buttons[5] as UIButton;

        _likeText = uiComponents.texts[0] as UIText;
        _dislikeText = uiComponents.texts[1] as UIText;
        _refuseText = uiComponents.texts[2] as UIText;
        _thumbsUpText = uiComponents.texts[3] as UIText;
        _adviseText = uiComponents.texts[4] as UIText;
        _nextText = uiComponents.texts[5] as UIText;
        _descriableText = uiComponents.texts[6] as UIText;

        _likeText.text = APIGame.LOC_TEXT("GUIDE_SCORE_005");
        _dislikeText.text = APIGame.LOC_TEXT("GUIDE_SCORE_004"); 
        _refuseText.text = APIGame.LOC_TEXT("GUIDE_SCORE_006");
        _thumbsUpText.text = APIGame.LOC_TEXT("GUIDE_SCORE_007");
        _nextText.text = APIGame.LOC_TEXT("GUIDE_SCORE_008");
        _adviseText.text = APIGame.LOC_TEXT("GUIDE_SCORE_009");
    }


    public override void OnEnter()
    {
        base.OnEnter();

        // Each entry resets to the first step, showing only like and dislike, whatever step the
        // previous visit ended on.
        _likeButton.gameObject.SetActive(true);
        _dislikeButton.gameObject.SetActive(true);
        _refuseButton.gameObject.SetActive(false);
        _thumbsUpButton.gameObject.SetActive(false);
        _adviseButton.gameObject.SetActive(false);
        _nextButton.gameObject.SetActive(false);

        _descriableText.text = APIGame.LOC_TEXT_N("GUIDE_SCORE_001");
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void AddListener()
    {
        base.AddListener();

        UIEventTrigger.Get(_likeButton).onClick = LikeButton;
        UIEventTrigger.Get(_dislikeButton).onClick = DisLikeButton;
        // Refuse and next only close the dialog. Thumbs-up and advise first run their action and
        // then close.
        UIEventTrigger.Get(_refuseButton).onClick = Close;
        UIEventTrigger.Get(_nextButton).onClick = Close;
        UIEventTrigger.Get(_thumbsUpButton).onClick = ThumbUpButton;
        UIEventTrigger.Get(_adviseButton).onClick = AdviseButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();

        UIEventTrigger.Get(_likeButton).onClick = null;
        UIEventTrigger.Get(_dislikeButton).onClick = null;
        UIEventTrigger.Get(_refuseButton).onClick = null;
        UIEventTrigger.Get(_nextButton).onClick = null;
        UIEventTrigger.Get(_thumbsUpButton).onClick = null;
        UIEventTrigger.Get(_adviseButton).onClick = null;
    }


    private void LikeButton(GameObject go)
    {
        // Like hides the first pair and reveals refuse and thumbs-up. Advise and next stay hidden,
        // as OnEnter left them.
        _likeButton.gameObject.SetActive(false);
        _dislikeButton.gameObject.SetActive(false);
        _refuseButton.gameObject.SetActive(true);
        _thumbsUpButton.gameObject.SetActive(true);

        _descriableText.text = APIGame.LOC_TEXT_N("GUIDE_SCORE_003");
    }

    private void DisLikeButton(GameObject go)
    {
        _likeButton.gameObject.SetActive(false);
        _dislikeButton.gameObject.SetActive(false);
        // Dislike opens the other branch, advise and next, with prompt 002 in place of the like
        // branch's 003.
        _adviseButton.gameObject.SetActive(true);
        _nextButton.gameObject.SetActive(true);

        _descriableText.text = APIGame.LOC_TEXT_N("GUIDE_SCORE_002");
    }

    private void ThumbUpButton(GameObject go)
    {
        UIUtils.ShowGuideScore();
        Close();
    }

    private void AdviseButton(GameObject go)
    {
        UIUtils.ShowHelpShift(0);
        Close();
    }
}
