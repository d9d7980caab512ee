/*
 * Animates award particles flying from a start position to an end position whenever the view model
 * raises ShowProduct. ShowProduct schedules an appear sound and starts ShowGoldProduct, which
 * requests one object per unit of targetNumber at short intervals. For most types, each object
 * tweens to a random scatter point, then moves briefly toward the target, and is then queued in
 * _itemAwards. Update runs ProductMove every frame, which moves each queued entry along a straight
 * line with constant acceleration, fires its arrival sound and event once, and destroys it at the
 * end. Removing the last entry resets the header and main-city markers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using superFunction;
using gameObjectFactory;

public class GameAwardView : BaseView
{
    public const string UI_RES_NAME = "GameAwardPanel";
    private GameAwardViewModel _viewModel;
    private List<ItemAward> _itemAwards = new List<ItemAward>();
    const float AppearTime = 0.5f;

    const float FIRSTARRIVETIME = 0.5f;
    const float VELOCITY = 10;
    const float FADE_DURATION = 0.5f;
    const float LinearTime = 0.4f;

    public GameAwardView()
    {

    }

    public override void Init()
    {
        base.Init();
        viewParams.viewType = ViewType.MODAL_WINDOW_TIPS;
        _viewModel = APIGame.viewModelManager.gameAwardViewModel;
    }

    public override void AddListener()
    {
        base.AddListener();
        _viewModel.ShowProduct += ShowProduct;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        _viewModel.ShowProduct -= ShowProduct;
    }

    void Update()
    {
        ProductMove();
    }


    /// <summary>
    /// Returns the point that lies distance units from start toward end; if the two coincide, the
    /// direction is zero and start is returned.
    /// </summary>
    Vector3 GetBetweenPoint(Vector3 start, Vector3 end, float distance)
    {
        Vector3 dirction = (end - start).normalized;

        return dirction * distance + start;
    }

    private void ShowProduct(GameAward gameAward)
    {
        // Spawn spacing, capped at 0.02 s: 10 items give min(0.05, 0.02) = 0.02, and 50 items give
        // 0.01.
        float interval = Mathf.Min(FIRSTARRIVETIME / gameAward.targetNumber, 0.02f);
        // Schedules ProductCreate's appear sound after interval; this runs beside the coroutine
        // started below.
        Utils.SetTimeout(() =>
        {
            ProductCreate(gameAward.targetType);
        }, interval, true);
        StartCoroutine(ShowGoldProduct(gameAward, interval));
    }

    private IEnumerator ShowGoldProduct(GameAward gameAward, float interval)
    {
        int index = 0;
        // The body runs before the count is checked, requesting one object per pass and waiting
        // interval in unscaled time.
        do
        {
            yield return new WaitForSecondsRealtime(interval);
            // Travel time for the final leg, larger for later spawns: index 3 with interval 0.02
            // gives 0.56 s. Because t is declared inside the loop, each pass's callback captures
            // its own value.
            var t = FIRSTARRIVETIME + index * interval;
            #region 生成粒子
            System.Action<GameObject> dele = delegate (GameObject instance)
            {

                instance.transform.localScale = new Vector3(4.5f, 4.5f, 4.5f);
                instance.transform.SetParent(APIGame.viewManager.CanvasFrontContainer, true);
                instance.transform.position = gameAward.startTransform + Vector3.back;
                Renderer[] rs = instance.transform.GetComponentsInChildren<Renderer>(true);


                // insideUnitCircle scaled by 1.5 has a length from 0 to 1.5; renormalizing with
                // 0.2 added gives 0.2 to 1.7, so every particle moves off the start point.
                Vector2 randCircle = (Random.insideUnitCircle) * 1.5f;
                Vector2 dir = randCircle.normalized * (0.2f + randCircle.magnitude);
                Vector3 randV = new Vector3(dir.x, dir.y, 0);
                Sequence seq = DOTween.Sequence();
                seq.Append(instance.transform.DOMove(gameAward.startTransform + randV + Vector3.back, FIRSTARRIVETIME).SetEase(Ease.OutQuart));
                seq.InsertCallback(0, () =>
                {
                    for (int i = 0; i < rs.Length; ++i)
                    {
                        rs[i].material.DOFade(1, .25f).SetEase(Ease.OutQuart);
                    }
                });
                // Computed at placement, not after the scatter tween: a point one sixteenth of the
                // way from the offset start toward the target, reached linearly over LinearTime.
                Vector3 betweenV = GetBetweenPoint(instance.transform.position + randV + Vector3.back, gameAward.endTransform + Vector3.back, Vector3.Distance(instance.transform.position + randV + Vector3.back, gameAward.endTransform + Vector3.back) / 16);
                seq.Append(instance.transform.DOMove(betweenV, LinearTime).SetEase(Ease.Linear));
                // Solves for constant acceleration so that the remaining distance takes exactly t
                // seconds. With VELOCITY 10, t 0.5 and 3 units left: d = 2, s = 16, endV = 2, and
                // at 0.5 s ProductMove gives 2*0.5 + 16*0.25/2 = 3. If more than VELOCITY*t
                // remains, s is negative and the particle slows down.
                seq.AppendCallback(() =>
                {
                    float d = VELOCITY * t - Vector3.Distance(instance.transform.position + Vector3.back, gameAward.endTransform + Vector3.back);
                    float s = 2 * d / (t * t);
                    float endV = VELOCITY - s * t;
                    _itemAwards.Add(new ItemAward()
                    {
                        go = instance,
                        accelerations = s,
                        velocity = endV,
                        startPosition = instance.transform.position + Vector3.back,
                        startTime = TimeUtil.Milliseconds,
                        endPosition = gameAward.endTransform + Vector3.back,
                        targetType = gameAward.targetType,
                        targetNum = gameAward.targetNumber
                    });
                });
            };

            // The effect is shown at the start and destroyed after 2 s; it is not added to
            // _itemAwards, so it never moves or fires an arrival.
            System.Action<GameObject> express = delegate (GameObject instance)
            {

                instance.transform.localScale = new Vector3(4.5f, 4.5f, 4.5f);
                instance.transform.SetParent(APIGame.viewManager.CanvasFrontContainer, true);
                instance.transform.position = gameAward.startTransform + Vector3.back;
                Object.Destroy(instance, 2.0f);
            };

            if (gameAward.targetType == 6)  //公会贡献
            {
                gameObjectFactory.GameObjectFactory.Instance.GetGameObject("guild_boss_points", dele);
            }
            else if (gameAward.targetType == 1)//金币粒子
            {
                gameObjectFactory.GameObjectFactory.Instance.GetGameObject("jingbi", dele);
                // The header and main-city pops in this chain are undone by the reset calls in
                // ProductMove once the list empties.
                APIGame.viewManager.GetView<HeaderView>().PopGoldPosition();
            }
            else if (gameAward.targetType == 2)//钻石粒子
            {
                gameObjectFactory.GameObjectFactory.Instance.GetGameObject("zuanshi", dele);
                APIGame.viewManager.GetView<HeaderView>().PopDiamondPostion();
            }
            else if (gameAward.targetType == 4)	//龙晶
            {
                gameObjectFactory.GameObjectFactory.Instance.GetGameObject("jingyan", dele);
            }
            else if (gameAward.targetType == 3)   //公会点
            {
                gameObjectFactory.GameObjectFactory.Instance.GetGameObject("gonghuiexp", dele);
                var itemView = APIGame.viewManager.GetView<GuildMainView>();
                // The main-city marker is used only when the guild main view is absent or hidden,
                // the same test that ProductArrived and ProductMove apply.
                if (itemView == null || !itemView.gameObject.activeSelf)
                {
                    APIGame.viewManager.GetView<MainCityView>().PopGuildPointPostion();
                }
            }
            else if (gameAward.targetType == 5) //任务点
            {
                gameObjectFactory.GameObjectFactory.Instance.GetGameObject("renwu", dele);
            }
            else if (gameAward.targetType == 11) //幸运券
            {
                gameObjectFactory.GameObjectFactory.Instance.GetGameObject("lottery_ticket_effect", express);
            }
            #endregion
            ++index;
        }
        while (index < gameAward.targetNumber);
    }

    private void ProductMove()
    {
        // Because of this early return, the reset calls at the end run only on the frame the last
        // entry is removed.
        if (_itemAwards == null || _itemAwards.Count == 0)
        {
            return;
        }

        List<int> removes = new List<int>();
        for (int i = 0; i < _itemAwards.Count; ++i)
        {
            GameObject go = _itemAwards[i].go;
            // Seconds since the hand-off; passAlong is v*t + a*t²/2 measured from startPosition.
            double delt = (TimeUtil.Milliseconds - _itemAwards[i].startTime) * 0.001;
            double passAlong = _itemAwards[i].velocity * delt + _itemAwards[i].accelerations * delt * delt / 2;

            // Moves the entry while it is more than 0.3 from the end and not yet past it;
            // otherwise snaps it to the end and queues it for removal.
            if (Vector3.Distance(go.transform.position, _itemAwards[i].endPosition) > 0.3f && Vector3.Distance(_itemAwards[i].startPosition, _itemAwards[i].endPosition) > Vector3.Distance(_itemAwards[i].startPosition, go.transform.position))
            {
                go.transform.position = GetBetweenPoint(_itemAwards[i].startPosition, _itemAwards[i].endPosition, (float)passAlong);

            }
            else
            {
                go.transform.position = _itemAwards[i].endPosition;
                if (_itemAwards[i].targetType == 1 || _itemAwards[i].targetType == 2)
                {
                    APIGame.viewManager.GetView<HeaderView>().GoldAndDiamondAnimation();
                }
                removes.Add(i);
            }

            // Fires once per entry, guarded by playSound; a snapped entry sits at distance 0, so
            // it gets its arrival before removal in the same frame.
            if (Vector3.Distance(go.transform.position, _itemAwards[i].endPosition) < 0.5f && !_itemAwards[i].playSound)
            {
                ProductArrived(_itemAwards[i].targetType);
                _itemAwards[i].playSound = true;
            }

        }

        // Removing in descending order keeps the queued indices valid through each RemoveAt.
        for (int i = removes.Count - 1; i >= 0; --i)
        {
            Object.Destroy(_itemAwards[removes[i]].go);
            _itemAwards.RemoveAt(removes[i]);
        }

        if (_itemAwards.Count == 0)
        {
            APIGame.viewManager.GetView<HeaderView>().ResetDiamondPostion();
            APIGame.viewManager.GetView<HeaderView>().ResetGoldPostion();
            APIGame.viewManager.GetView<MainCityView>().ExpEffectEnd();
            var itemView = APIGame.viewManager.GetView<GuildMainView>();
            if (itemView == null || !itemView.gameObject.activeSelf)
            {
                APIGame.viewManager.GetView<MainCityView>().ResetGuildPointPostion();
            }
        }


    }

    /// <summary>
    /// Only types 1, 2 and 6 have an appear sound.
    /// </summary>
    private void ProductCreate(int type)
    {
        switch (type)
        {
            case 1:     //金币
                APIGame.audioManager.PlaySoundFx("gold_appear", "gold_appear");
                break;
            case 2:     //钻石
                APIGame.audioManager.PlaySoundFx("diamond_appear", "diamond_appear");
                break;
            case 6:     //公会捐献贡献
                APIGame.audioManager.PlaySoundFx("audio_guild_expedition_point", "audio_guild_expedition_point");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Types 6 and 11 get no arrival; for type 3, the event name depends on whether the guild main
    /// view is showing.
    /// </summary>
    private void ProductArrived(int type)
    {
        switch (type)
        {
            case 1:     //金币
                APIGame.audioManager.PlaySoundFx("get_gold", "get_gold");
                SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "GOLD_ARRIVE_ANIMATOR");
                break;
            case 2:     //钻石
                APIGame.audioManager.PlaySoundFx("get_crystal", "get_crystal");
                SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "DIAMOND_ARRIVE_ANIMATOR");
                break;
            case 4:    //龙晶
                APIGame.audioManager.PlaySoundFx("get_exp", "get_exp");
                SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "EXP_ARRIVE_ANIMATOR");
                break;
            case 3:    //公会点
                APIGame.audioManager.PlaySoundFx("get_guild_point", "get_guild_point");
                var itemView = APIGame.viewManager.GetView<GuildMainView>();
                if (itemView != null && itemView.gameObject.activeSelf)
                {
                    SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "GUILDPOINT_ARRIVE_ANIMATOR");
                }
                else
                {
                    SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "GUILDPOINT_ARRIVE_MAINCITY_ANIMATOR");
                }
                break;
            case 5:    //任务点
                APIGame.audioManager.PlaySoundFx("get_task_point", "get_task_point");
                SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "TASKPOINT_ARRIVE_ANIMATOR");
                break;
            default:
                break;
        }
    }

}

/// <summary>
/// Holds one particle's final leg: initial speed and constant acceleration along the start-to-end
/// line, startTime in TimeUtil.Milliseconds, and playSound once the arrival has fired.
/// </summary>
public class ItemAward
{
    public GameObject go { get; set; }
    public float velocity { get; set; }
    public float accelerations { get; set; }
    public Vector3 startPosition { get; set; }
    public Vector3 endPosition { get; set; }
    public long startTime { get; set; }
    public int targetType { get; set; }
    public int targetNum { get; set; }
    public bool playSound { get; set; }
}
