/*
 * Runs the matchmaking wait screen: eight SearchCard objects travel along the nodes of an
 * iTweenPath while the view waits for a match result from either the ladder or the weekly activity
 * view model. OnEnterComplete resets the cards onto staggered sub-paths and plays a first lap in
 * InitMoveCards. After that lap, MoveOneCard steps every card one node per round until a match
 * result arrives. OnBasicMatchCompleted only records the matched face or sets _canceled, and
 * MoveOneCard applies the face to a card at the end of the path, then slows the rounds until
 * PlaySelectedTargetAnimation can run and start combat. OnExitComplete kills the tweens and
 * restores flags, timing, alphas and positions for the next entry.
 */
using DG.Tweening;

public class LadderWaitView : Dialog
{
    public const string UI_RES_NAME = "LadderWaitPanel";

    private System.Collections.Generic.List<SearchCard> _cards;
    private UnityEngine.Vector3[] _nodes;
    private UnityEngine.Vector3[][] _pathes;
    private UIButton _cancelBtn;
    private UnityEngine.GameObject _line;
    private UnityEngine.UI.Image _lineImage;
    private UIText _waitText;
    private UIText _cancelText;
    private UIText _animationText;
    private UIText _tipText;
    /// <summary>
    /// Seconds each MoveOneCard step takes. It grows by 0.1 per round after a card is selected, so
    /// the cards slow down, and OnExitComplete restores 0.2.
    /// </summary>
    private float _duration =.2f;
    private float _interval = .12f;
    private LadderActivatedViewModel _viewModel;
    /// <summary>
    /// _searchCompleted is set once a card has taken the matched face, and _canceled is set on a
    /// failed match. Either one stops the dots animation; _canceled also stops MoveOneCard. Both
    /// are reset only in OnExitComplete.
    /// </summary>
    private bool _searchCompleted;
    private bool _canceled;
    /// <summary>
    /// Static, so it can be read without an instance; true from OnEnter until OnExitComplete.
    /// </summary>
    public static bool InMatching;
    /// <summary>
    /// Face icon from a successful match. It is held until MoveOneCard finds a card at the end of
    /// the path to show it, then cleared so it is applied once.
    /// </summary>
    private string _selectedImageName;


    public override void Init()
    {
        base.Init();
        _viewModel = APIGame.viewModelManager.ladderActivatedViewModel;
        InitComponents();
        InitStaticlabel();
        InitNodes();
    }

    private void OnCancelBtnClick(UnityEngine.GameObject go)
    {
        // Ignored once a card has been selected. Otherwise the cancel goes to the activity view
        // model when ActivityWeekly.activity is set, else to the ladder view model.
        if (_searchCompleted) return;
        if (ActivityWeekly.activity)
        {
            APIGame.viewModelManager.activityChallengeViewModel.CancelPvpEventMatch();
        }
        else
        {
        _viewModel.CancelPvpEventMatch();
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_cancelBtn).onClick = OnCancelBtnClick;
       // Subscribes to both view models so a result from either one, matching the choice in
       // OnCancelBtnClick, reaches the same handler.
       _viewModel.BasicMatchCompleted += OnBasicMatchCompleted;
       APIGame.viewModelManager.activityChallengeViewModel.BasicMatchCompleted += OnBasicMatchCompleted;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_cancelBtn).onClick = null;
        _viewModel.BasicMatchCompleted -= OnBasicMatchCompleted;
        APIGame.viewModelManager.activityChallengeViewModel.BasicMatchCompleted -= OnBasicMatchCompleted;
    }

    private void InitComponents()
    {
        _cancelBtn = uiComponents.buttons[0] as UIButton;
        _lineImage = uiComponents.images[0];
        _waitText = uiComponents.texts[0] as UIText;
        _cancelText = uiComponents.texts[1] as UIText;
        _animationText = uiComponents.texts[2] as UIText;
        _tipText = uiComponents.texts[3] as UIText;
        _tipText.gameObject.SetActive(false);
        _line = uiComponents.objs[0];
        _cards = new System.Collections.Generic.List<SearchCard>();
        // Takes exactly eight cards from objs[1] to objs[8], since objs[0] is the line. The
        // completion counters in InitMoveCards and MoveOneCard also wait for 8, so the card count
        // and those checks must change together.
        for (var i = 0; i < 8; i++)
        {
            var card = uiComponents.objs[i + 1].AddComponent<SearchCard>();
            card.Initialize();
            _cards.Add(card);
        }
    }

    /// <summary>
    /// Empty override, so the back key does nothing on this screen.
    /// </summary>
    public override void OnBackKeyHandler()
    {
    }


    void InitStaticlabel()
    {
        _waitText.text = APIGame.LOC_TEXT("LADDER_TEXT_28");
        _tipText.text = APIGame.LOC_TEXT("LADDER_TEXT_29");
        _cancelText.text = APIGame.LOC_TEXT("BUTTON_007");
    }

    void InitNodes()
    {
        var iTweenPath = _line.GetComponent<iTweenPath>();
        // Copied once at Init; every card path and reset position comes from these nodes.
        // MoveOneCard moves cards up to _nodes[8], so the path needs at least nine nodes.
        _nodes = iTweenPath.nodes.ToArray();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        InMatching = true;
        APIGame.audioManager.PlayBGM("match_loop");
        APIGame.audioManager.SetBGMVolume(.3f);
    }

    public override void OnEnterComplete()
    {
        UnityEngine.Debug.Log("_searchCompleted =====> " + _searchCompleted);
        base.OnEnterComplete();
        DOTween.Sequence().SetAutoKill();
        // Cards must be reset and _pathes built here before InitMoveCards reads _pathes by card
        // index.
        RestCardPosition();
        InitMoveCards();
        DOAnimationText();
    }

    /// <summary>
    /// Only stores the result; the movement loop picks up _selectedImageName at the end of a later
    /// round. A failure sets _canceled, which stops MoveOneCard and the dots, and asks LadderModule
    /// to hide this view.
    /// </summary>
    private void OnBasicMatchCompleted(bool matchSuccess,int faceId)
    {
        if (matchSuccess)
        {
            Face face = DataHelper.GetFace(faceId);
            _selectedImageName = face.resource.tinyIcon;
        }
        else
        {
            _canceled = true;
            APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderWaitView_hide", null);
        }
    }

    /// <summary>
    /// Puts every card on the first node with a face from GetWaitFaces, dims it, and gives card i
    /// the first count - i nodes as its path, so later cards travel shorter distances. With nine
    /// nodes, card 0 gets all nine and card 7 gets two. GetWaitFaces must supply at least eight
    /// faces.
    /// </summary>
    private void RestCardPosition()
    {
        var index = 0;
        _pathes = new UnityEngine.Vector3[_cards.Count][];
        var count = _nodes.Length;
        var faceRandomList= _viewModel.GetWaitFaces();
        _cards.ForEach(card =>
        {
            card.SetRandomHeaderImage(faceRandomList[index]);
            card.DimCard();
            card.ResetCard(_nodes[0]);
            var path = new UnityEngine.Vector3[count - index];
            System.Array.Copy(_nodes, path, count - index);
            _pathes[index] = path;
            index++;
        }); Log.Debug(JSON.Encode(_pathes));
    }

    /// <summary>
    /// Types three dots over one second, then clears the text and restarts from OnComplete until a
    /// card is selected or the match is canceled.
    /// </summary>
    DG.Tweening.Tweener DOAnimationText()
    {
        return _animationText.DOText("...", 1).OnComplete(() =>
        {
            if (_searchCompleted || _canceled) return;
            _animationText.text = string.Empty;
            DOAnimationText();
        });
    }

    /// <summary>
    /// First lap. The line image rotates to zero over 0.7 s, and each card follows its own sub-path
    /// for 0.8 s with a start offset of 0.05 s per card, so card 7 starts at 0.35 s. When all eight
    /// path tweens complete, the shared counter reaches 8 and MoveOneCard takes over.
    /// </summary>
    private void InitMoveCards()
    {
        var atPosition = 0f;
        var index = 0;
        var count = 0;
        DOTween.Sequence()
            .Insert(0, _lineImage.transform.DORotate(UnityEngine.Vector3.zero, .7f, DG.Tweening.RotateMode.FastBeyond360)); 
        _cards.ForEach(card =>
        {
            DOTween.Sequence()
                .Insert(atPosition, card.transform.DOPath(_pathes[index], .8f, DG.Tweening.PathType.CatmullRom, DG.Tweening.PathMode.Sidescroller2D)
                    .OnWaypointChange((o) =>
                    {
                        // Each sub-path is a prefix of _nodes, so the waypoint index equals the
                        // node index, and MoveOneCard continues each card from here.
                        card.index = o;
                        var position = card.transform.position;
                        // A card is enlarged and undimmed at x 2.4 or less, then shrunk and dimmed
                        // again at -0.2 or less. The second check runs last, so it wins left of
                        // -0.2, and only cards between those values stay highlighted.
                        if (position.x <= 2.4f)
                        {
                            card.ScaleCard(new UnityEngine.Vector3(1.2f,1.2f,1f),.1f);
                            card.UnDimCard();
                        }
                        if (position.x <= -0.2f)
                        {
                            card.ScaleCard(new UnityEngine.Vector3(1f, 1f, 1f), .1f);
                            card.DimCard();
                        }
                        if (o == 8)
                        {
                            card.transform.position = _nodes[0];
                        }
                    })).OnComplete(() =>
                    {
                        count++;
                        if (count == 8)
                        {
                            MoveOneCard();
                        }
                    });
            atPosition += .05f;
            index++;
        }); 
    }

    /// <summary>
    /// Runs one round: each card moves one node forward in _duration seconds, waits 0.12 s, then
    /// increments its index, and a card at index 8 or more is first put back on node 0. A shared
    /// counter waits for all eight cards, and the card that finishes last decides what happens
    /// next.
    /// </summary>
    private void MoveOneCard()
    {
        // A failed match ends the loop here; a round already running still completes its tweens.
        if (_canceled) return;
        APIGame.audioManager.PlaySoundFx("match","match",false);
        var count = 0;
        _cards.ForEach(card =>
        {
            if (card.index >= 8)
            {
                card.index = 0;
                card.transform.position = _nodes[0];
            }
             DOTween.Sequence()
                .Insert(0,card.transform.DOMove(_nodes[(card.index + 1)], _duration))
                .OnUpdate(() =>
                {
                    var position = card.transform.position;
                    if (position.x <= 2.4f)
                    {
                        card.ScaleCard(new UnityEngine.Vector3(1.2f, 1.2f, 1f), .1f);
                        card.UnDimCard();
                    }
                    if (position.x <= -0.2f)
                    {
                        card.ScaleCard(new UnityEngine.Vector3(1f, 1f, 1f), .1f);
                        card.DimCard();
                    }
                })
                .AppendInterval(.12f).OnComplete(() =>
                {
                    card.index += 1;
                    count++;
                    if (count == 8)
                    {
                        // The face is applied only when the last card to finish is at index 8 or
                        // more, at the end of the path; otherwise the face waits for a later
                        // round.
                        if (!string.IsNullOrEmpty(_selectedImageName)&&card.index>=8)
                        {
                            card.SetHeaderSprite(_selectedImageName);
                            card.SelectCard();
                            _searchCompleted = true;
                            _selectedImageName = string.Empty;
                        }
                        if (!_searchCompleted)
                        {
                            MoveOneCard();
                        }
                        else
                        {
                            // Until the last card to finish is a target at index 4, each round is
                            // 0.1 s slower, for example 0.2, 0.3, 0.4 s per step.
                            if (card.isTarget && card.index == 4)
                            {
                                PlaySelectedTargetAnimation(card);
                            }
                            else
                            {
                                _duration += .1f;
                                MoveOneCard();
                            }
                        }
                    }
                });
        });
    }

    /// <summary>
    /// Plays the selection effect on the card and fades the line, cancel button and texts over 0.5
    /// s and the other cards over 2 s. When the card's selected animation finishes, it hides this
    /// view and starts combat on the same view model that OnCancelBtnClick would use.
    /// </summary>
    public void PlaySelectedTargetAnimation(SearchCard card)
    {
        ShowUIEffect("ui_LootItem_SearChard", "StaticalCard_1", card.effectPos.transform, "ui_effect", null, "FontUI");
        card.PlaySelectedAnimation(() =>
        {
            APIGame.moduleManager.DispaterEventToModule("LadderModule", "LadderModule_LadderWaitView_hide", null);
 
            if (ActivityWeekly.activity)
            {
                APIGame.viewModelManager.activityChallengeViewModel.InitActivityCombat();
            }
            else
            {
            _viewModel.InitLadderCombat();
            }

        });

        FadeLineImage(0f, .5f);
        FadeCancelBtn(0f, .5f);
        FadeText(_cancelText, 0f, .5f);
        FadeText(_waitText, 0f, .5f);
        this.FadeText(this._animationText, 0f, .5f, null);
        this.FadeText(this._tipText, 0f, .5f, null);
        foreach (SearchCard current in this._cards)
        {
            if (current != card)
            {
                current.ChangeCardAlpha(0f, 2f);
            }
        }
    }

    //for test
    public void SelectCardToBeTarget()
    {
        _cards[7].SetHeaderSprite("char_bear");
        _cards[7].SelectCard();
    }
    /// <summary>
    /// Each fade helper returns its tween and calls onCompleted, if given, when it finishes; the
    /// reveal fades to 0 and OnExitComplete fades back to 1.
    /// </summary>
    public DG.Tweening.Tweener FadeLineImage(float xvalue, float duration, System.Action onCompleted=null)
    {
        return _lineImage.DOFade(xvalue, duration).OnComplete(() =>
        {
            if (onCompleted != null) onCompleted();
        });
    }

    public DG.Tweening.Tweener FadeCancelBtn(float alpha, float duration, System.Action onCompleted = null)
    {
        return FadeImage(_cancelBtn.GetComponent<UnityEngine.UI.Image>(), alpha, duration, onCompleted);
    }

    private DG.Tweening.Tweener FadeImage(UnityEngine.UI.Image image, float alpha, float duration,System.Action onCompleted=null)
    {
        return image.DOFade(alpha, duration).OnComplete(() =>
        {
            if (onCompleted != null) onCompleted();
        });
    }

    private DG.Tweening.Tweener FadeText(UnityEngine.UI.Text text, float alpha, float duration, System.Action onCompleted = null)
    {
        return text.DOFade(alpha, duration).OnComplete(() =>
        {
            if (onCompleted != null) onCompleted();
        });
    }

    public override void OnExitComplete()
    {
        InMatching = false;
        base.OnExitComplete();
        // DOTween.KillAll stops every running DOTween tween, not only this view's. The restore
        // fades and rotation below are started after it, so the kill does not cancel them.
        DOTween.KillAll();
        _searchCompleted = false;
        _canceled = false;
        _duration=.2f;
        _interval=.12f;
        FadeLineImage(1f, .1f);
        FadeCancelBtn(1f, .1f);
        FadeText(_cancelText, 1f, .1f);
        FadeText(_waitText, 1f, .1f);
        FadeText(_animationText, 1f, .1f);
        FadeText(_tipText, 1f, .1f);
        // Turns the line back to 32 degrees so InitMoveCards can sweep it to zero on the next
        // entry.
        _lineImage.transform.DORotate(new UnityEngine.Vector3(0, 0, 32), .5f, DG.Tweening.RotateMode.FastBeyond360);
        _cards.ForEach(card =>
        {
            card.ResetCard(_nodes[0]);
        });
        DestroyUIEffect("ui_LootItem_SearChard");
        APIGame.audioManager.PlayBGM("bgm_pvp");
    }
}
