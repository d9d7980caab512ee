/*
 * Holds the replay list fetched from the server and the filters used to fetch it, and performs
 * replay actions: fetching, uploading, liking and viewing. OpenTvideoWall sets a default grade,
 * fetches with the current category and grade, then shows TvideoWallView with the list as sorted
 * by GetReplayListVo. LikeReplay patches the cached list in place with the server's updated
 * replay. REPLAY_LIST_VO_CHANGED notices invoke ReplaylistVoChanged after the base handler runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TvideoWallViewModel : ViewModel
{
    public const string REPLAY_LIST_VO_CHANGED = "REPLAY_LIST_VO_CHANGED"; // 记录下战报vo发生变化
    /// <summary>
    /// Invoked on REPLAY_LIST_VO_CHANGED. It is a plain public field, so any code can assign or
    /// call it.
    /// </summary>
    public Action ReplaylistVoChanged;

    public const string HOT = "hot";
    public const string NEW = "new";
    public string category = HOT; // 筛选类别
    public int grade = 0; // 筛选进入场景天梯排名)

    /// <summary>
    /// Last list returned by GetReplayList; null until the first successful fetch.
    /// </summary>
    private ReplayListVO _replayListVo;
    public bool bIsTvideoReplay = false;


    public override string[] InterestedNotifications()
    {
        return new string[] { REPLAY_LIST_VO_CHANGED};
    }

    public override void HandleNotification(Notice notice)
    {
        base.HandleNotification(notice);

        var notificationName = notice.Name;
        switch (notificationName)
        {
            case REPLAY_LIST_VO_CHANGED:
                this.ReplaylistVoChanged?.Invoke();
                break;
        }
    }

    /// <summary>
    /// 是否展示tv系统功能
    /// </summary>
    /// <returns></returns>
    public bool IsShowTvWallUI()
    {
        return true;
    }

    /// <summary>
    /// 显示战报上传按纽
    /// </summary>
    /// <returns></returns>
    public bool IsShowUploadBtn()
    {
        // 战报上传:竞技场4级+（天梯赛以上）
        try
        {
            // Any exception thrown while reading the ladder grade is logged, and the button is
            // then not shown.
            return IsShowTvWallUI() && APIGame.viewModelManager.ladderActivatedViewModel.GetLadderVo().grade >= 4;
        }
        catch (Exception e)
        {
            Log.Debug("TvideoWallViewModel IsShowUploadBtn Error!");
            return false;
        }
    }

    /// <summary>
    /// 获取当前的战报信息
    /// </summary>
    /// <param name="combatId"></param>
    /// <returns></returns>
    public ReplayInfoVO GetReplayVo(long combatId)
    {
        List<ReplayInfoVO> replayInfoVOs = _replayListVo.replays.ToList();
        // Returns null when no replay has the id.
        ReplayInfoVO replayVo =  replayInfoVOs.Find(x => x.id == combatId);

        return replayVo;
    }

    /// <summary>
    /// 获取当前战报列表
    /// </summary>
    public ReplayListVO GetReplayListVo(bool bSort = true)
    {
        if (_replayListVo == null)
        {
            return null;
        }

        // HOT with bSort true orders by likes, highest first; for example likes 3, 10, 5 become
        // 10, 5, 3. NEW with bSort true orders by uploadTime, newest first. Any other case returns
        // the list as stored.
        if (category == HOT && bSort != false)
        {
            // 排序
            List<ReplayInfoVO> replayInfoVOs = _replayListVo.replays.ToList();
            replayInfoVOs.Sort((x, y) => -x.likes.CompareTo(y.likes));
            // The sorted array replaces the cached one, so the order persists for later callers
            // and for LikeReplay's index lookup.
            _replayListVo.replays = replayInfoVOs.ToArray();
        }
        else if (category == NEW)
        {
            if (bSort)
            {
                List<ReplayInfoVO> replayInfoVOs = _replayListVo.replays.ToList();
                replayInfoVOs.Sort((x, y) => -x.uploadTime.CompareTo(y.uploadTime));
                _replayListVo.replays = replayInfoVOs.ToArray();

            }
        }

        return _replayListVo;
    }


    /// <summary>
    /// 点击电视顶按纽弹出电视回调
    /// </summary>
    public void OpenTvideoWall()
    {
        if (grade == 0)
        {
            // Fills grade only when it is unset. The ladder grade is used when it is 4 or more,
            // otherwise 4; for example grade 2 gives 4 and grade 6 gives 6.
            grade = APIGame.viewModelManager.ladderActivatedViewModel.GetLadderVo().grade >= 4 ? APIGame.viewModelManager.ladderActivatedViewModel.GetLadderVo().grade : 4;
        }

        GetReplayList(() =>
        {
            APIGame.viewManager.ShowView<TvideoWallView>(GetReplayListVo());
        });
    }

    /// <summary>
    /// 获取战报数据
    /// </summary>
    public void GetReplayList(Action callback = null)
    {
        HUDView.Show();
        // The request uses the current category, grade and combat version. On success the cached
        // list is replaced and callback runs; on failure only the HUD is removed.
        GameService.GetReplayList(GameData.actorId, category, grade, CombatProcess.GetVersion(), (ServiceResponse response) =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true, true))
            {
                Result<ReplayListVO> resultResp = response.message as Result<ReplayListVO>;
                _replayListVo = resultResp.result;
                callback?.Invoke();
            }
        });
    }

    /// <summary>
    /// 上传战报
    /// </summary>
    public void UploadVideo(string combatId)
    {
        string content = APIGame.LOC_TEXT("TVWALL_08");
        var okButtonLabel = APIGame.LOC_TEXT_N("BUTTON_007");
        var cancelButtonLabel = APIGame.LOC_TEXT_N("BUTTON_011");
        var tip = TipContent.CreateTodoTip(content, cancelButtonLabel, okButtonLabel)
            .SetTextStyle(UITextStyleType.METAL_18_WHITE);

        // The upload request is sent only after the player confirms with OK, and a toast reports
        // success or failure.
        SmallWindowView.Show(tip, delegate(AlertDialog type)
        {
            if (type == AlertDialog.OK)
            {
                HUDView.Show();
                GameService.UploadReplay(GameData.actorId, combatId, (ServiceResponse response) =>
                {
                    HUDView.Remove();
                    if (GameUtil.CheckResponse(response, true, true))
                    {
                        Toast.Show(APIGame.LOC_TEXT("TVWALL_09"));
                    }
                    else
                    {
                        Toast.Show(APIGame.LOC_TEXT("TVWALL_10"));
                    }
                });
            }
        });
    }

    /// <summary>
    /// 点赞
    /// </summary>
    public void LikeReplay(string combatId, Action<ReplayInfoVO> callback)
    {
        HUDView.Show();
        GameService.LikeReplay(GameData.actorId, combatId, (ServiceResponse response) =>
        {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response, true, true))
            {
                Result<LikeReplayVO> result = response.message as Result<LikeReplayVO>;
                var lrVo = result.result;
                // Finds the liked replay by id in the cached list and overwrites that entry with
                // the server's copy before passing it to callback.
                var repIndex = _replayListVo.replays.ToList().FindIndex(x => x.id == lrVo.replay.id);
                _replayListVo.replays[repIndex] = lrVo.replay;
                callback?.Invoke(lrVo.replay);
            }
        });
    }

    /// <summary>
    /// 看战报
    /// </summary>
    public void ViewReplay(string combatId, Action callback)
    {
        HUDView.Show();
        GameService.ViewReplay(GameData.actorId, combatId, (ServiceResponse response) =>
        {
            HUDView.Remove();
            // callback may be null and runs only on a successful response.
            if (GameUtil.CheckResponse(response, true, true) && callback != null)
            {
                callback();
            }
        });
    }
}
