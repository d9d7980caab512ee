/*
 * Turns reward-drop notifications into requests for fly-to-target award animations.
 * HandleNotification receives PRODUCT_DROP or GOLD_DROP. ProductDrop unpacks a GamePruduct's list
 * by its element type, and each CreateProduct overload maps one reward entry to a GameAward with a
 * start point, an end point, a capped icon count and an animation type. Diamond and gold fly to
 * the header view's currency icons and experience flies to the main city view's exp icon, while
 * other kinds fly to the given end point. Every award that is built goes out only through
 * ShowProduct, so a view must subscribe before notifications arrive or the awards are discarded.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameAwardViewModel : ViewModel {
    /// <summary>
    /// Callback the owning view subscribes to, to play one award animation; while it is null, every
    /// award built here is dropped silently.
    /// </summary>
    public System.Action<GameAward> ShowProduct;

    public GameAwardViewModel()
    {
    }

    /// <summary>
    /// Registers for just these two notice names, so HandleNotification's default branch only runs
    /// if another name is routed here.
    /// </summary>
    public override string[] InterestedNotifications()
    {
        return new string[]{
            "PRODUCT_DROP",
            "GOLD_DROP"
        };
    }

    public override void HandleNotification(Notice notice)
    {
        switch (notice.Name)
        {
            case "PRODUCT_DROP"://掉落
                {
                    // The body carries a list of reward entries plus the shared start and end
                    // positions; each entry becomes its own animation.
                    ProductDrop(notice.Body as GamePruduct);
                }
                break;
            case "GOLD_DROP"://增长
                {
                    if (ShowProduct != null)
                    {
                        // A GOLD_DROP body is already a finished GameAward, so it skips
                        // CreateProduct and its count capping and goes straight to the listener.
                        ShowProduct(notice.Body as GameAward);
                    }
                }
                break;
            default:
                Log.Debug("nothing to do !");
                break;
        }
    }

    /// <summary>
    /// Picks the branch by the list's runtime element type, testing in this order, and the first
    /// match wins; any other data type, or an empty list, sends nothing.
    /// </summary>
    private void ProductDrop(GamePruduct data) {
        GamePruduct mod = (GamePruduct)data;
        if (mod.data is List<MailAttachment>) {
            List<MailAttachment> arr = mod.data as List<MailAttachment>;
            for (int i = 0;i< arr.Count;i++) {
                // Mail attachments are cast to Acquisition so they share that overload's
                // targetType/targetId mapping.
                CreateProduct((Acquisition)arr[i],mod.startGO,mod.endGO);
            }
        } else if (mod.data is List<Award>) {
            List<Award> arr = mod.data as List<Award>;
            for (int i = 0; i < arr.Count; i++)
            {
                CreateProduct((Acquisition)arr[i], mod.startGO, mod.endGO);
            }
        }
        else if (mod.data is List<Acquisition>) {
            List<Acquisition> arr = mod.data as List<Acquisition>;
            for (int i = 0;i< arr.Count;i++) {
                CreateProduct(arr[i], mod.startGO, mod.endGO);
            }
        } else if (mod.data is List<ItemRewardCustomVo>) {
            List<ItemRewardCustomVo> arr = mod.data as List<ItemRewardCustomVo>;
            for (int i = 0; i < arr.Count; i++) {
                // Custom item rewards use their own overload, which switches on
                // itemRewardCustomType instead of targetType/targetId.
                CreateProduct(arr[i], mod.startGO, mod.endGO);
            }
        } else if (mod.data is List<PrizeCheckInReward>) {
            List<PrizeCheckInReward> arr = mod.data as List<PrizeCheckInReward>;
            for (int i = 0; i < arr.Count; i++) {
                CreateProduct((Acquisition)arr[i], mod.startGO, mod.endGO);
            }
        } else if (mod.data is List<ExpeditionPoint>) {
            List<ExpeditionPoint> arr = mod.data as List<ExpeditionPoint>;
            for (int i = 0; i < arr.Count; i++) {
                // Expedition points always produce an expedition-points award flying to endGo.
                CreateProduct(arr[i], mod.startGO, mod.endGO);
            }
        }
    }


    /// <summary>
    /// Unlike the other overloads, this one has no type test and builds an award for every point.
    /// </summary>
    public void CreateProduct(ExpeditionPoint vo, Vector3 startGo, Vector3 endGo) {
        GameAward ga = null;
        //积分 6
        ga = new GameAward()
        {
            startTransform = startGo,
            endTransform = endGo,//目标为奖励
            targetNumber = ShouCount(vo.amount),
            targetType = GameAwardType.FlyAdd_ExpeditionJF
        };
        
        if (ga != null)
        {
            if (this.ShowProduct != null)
            {
                this.ShowProduct(ga);
            }
        }
    }


    /// <summary>
    /// 创建物品
    /// </summary>
    /// <param name="vo"></param>
    /// <param name="startGo">开始坐标</param>
    /// <param name="endGo">结束坐标</param>
    public void CreateProduct(Acquisition vo, Vector3 startGo, Vector3 endGo) {
        // Only four targetType/targetId combinations are mapped; any other Acquisition leaves ga
        // null and produces no animation.
        GameAward ga = null;
        if (vo.targetType == 4 && vo.targetId == 92)//钻石 /转换金钱
        {
            // For currencies the endGo argument is ignored, and the flight ends at the icon's
            // current world position in the header view.
            ga = new GameAward()
            {
                startTransform = startGo,
                endTransform = APIGame.viewManager.GetView<HeaderView>().GetDiamondGameObject().transform.position,//目标为钻石
                targetNumber = ShouCount((int)vo.amount),
                targetType = GameAwardType.FlyAdd_Diamond
            };
        }
        else if (vo.targetType == 4 && vo.targetId == 91)//金钱
        {
            ga = new GameAward()
            {
                startTransform = startGo,
                endTransform = APIGame.viewManager.GetView<HeaderView>().GetGoldGameObject().transform.position,//目标为金钱
                targetNumber = ShouCount((int)vo.amount),
                targetType = GameAwardType.FlyAdd_Money
            };
        }
        else if (vo.targetType == 5)//帮贡
        {
            // targetType 5 matches regardless of targetId and flies to the caller-supplied end
            // point.
            ga = new GameAward()
            {
                startTransform = startGo,
                endTransform = endGo,//目标为奖励
                targetNumber = ShouCount((int)vo.amount),
                targetType = GameAwardType.FlyAdd_BangGong
            };
        }
        else if (vo.targetType == 2 && vo.targetId == 11)//招募令
        {
            ga = new GameAward()
            {
                startTransform = startGo,
                endTransform = endGo,//目标为奖励
                targetNumber = ShouCount((int)vo.amount),
                targetType = GameAwardType.FlyAdd_ZhaoMuLin
            };
        }
        // Reached with null for unmapped rewards, which are skipped here instead of being sent to
        // the listener.
        if (ga != null)
        {
            if (this.ShowProduct != null)
            {
                this.ShowProduct(ga);
            }
        }
    }

    public void CreateProduct(ItemRewardCustomVo vo, Vector3 startGo, Vector3 endGo) {
        GameAward ga = null;
        // Mirrors the Acquisition mapping by enum value, and adds experience, which the
        // Acquisition overload has no branch for.
        if (vo.itemRewardCustomType == ItemRewardCustomType.diamond)//钻石
        {
            ga = new GameAward()
            {
                startTransform = startGo,
                endTransform = APIGame.viewManager.GetView<HeaderView>().GetDiamondGameObject().transform.position,//目标为钻石
                targetNumber = ShouCount(vo.amount),
                targetType = GameAwardType.FlyAdd_Diamond
            };
        } else if (vo.itemRewardCustomType == ItemRewardCustomType.gold) {
            ga = new GameAward()
            {
                startTransform = startGo,
                endTransform = APIGame.viewManager.GetView<HeaderView>().GetGoldGameObject().transform.position,//目标为金钱
                targetNumber = ShouCount(vo.amount),
                targetType = GameAwardType.FlyAdd_Money
            };
        }
        else if (vo.itemRewardCustomType == ItemRewardCustomType.exp) {
            // Experience ends on the main city view's exp icon, so that view must be available
            // through the view manager when this runs.
            ga = new GameAward()
            {
                startTransform = startGo,
                endTransform = APIGame.viewManager.GetView<MainCityView>().GetExpGameObject().transform.position,
                targetNumber = ShouCount(vo.amount),
                targetType = GameAwardType.FlyAdd_Exp
            };
        }
        else if (vo.itemRewardCustomType == ItemRewardCustomType.guildPoint)//帮贡
        {
            ga = new GameAward()
            {
                startTransform = startGo,
                endTransform = endGo,//目标为奖励
                targetNumber = ShouCount(vo.amount),
                targetType = GameAwardType.FlyAdd_BangGong
            };
        }
        else if (vo.itemRewardCustomType == ItemRewardCustomType.lotteryToken)//招募令
        {
            ga = new GameAward()
            {
                startTransform = startGo,
                endTransform = endGo,//目标为奖励
                targetNumber = ShouCount(vo.amount),
                targetType = GameAwardType.FlyAdd_ZhaoMuLin
            };
        }
        // Unmatched reward types, for example any enum value without a branch above, leave ga null
        // and are skipped.
        if (ga != null)
        {
            if (this.ShowProduct != null)
            {
                this.ShowProduct(ga);
            }
        }
    }

    /// <summary>
    /// 显示数量
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private int ShouCount(int count) {
        // Maps a reward amount to how many icons to animate, not the amount credited: 7 stays 7,
        // 12 gives 10, 150 gives 15, 3000 gives 30 and 8000 gives 50. Zero and negative amounts
        // return unchanged through this first branch.
        if (count <= 10)
        {
            return count;
        }
        else if (count > 10 && count <= 20)
        {
            return 10;
        }
        else if (count > 20 && count <= 200)
        {
            return 15;
        }
        else if (count > 200 && count <= 2000)
        {
            return 20;
        }
        else if (count > 2000 && count <= 5000)
        {
            return 30;
        }
        else if (count > 5000 && count <= 10000)
        {
            return 50;
        }
        else
        {
            // Anything above 10000, e.g. 10001, is capped at 100 icons.
            return 100;
        }
    }
}
