/*
 * Supplies the header bar with the actor's two money balances and fitness values, and decides when
 * and how the activity panel opens. Each handled notice calls DispatchChange so bound views
 * re-read the getters. Activity data arrives in one of two ways: SetActivity pushes it in, caching
 * the list and firing "ActivityGetFirstData", or it is pulled from GameService.GetActivity.
 * OpenActivity picks between these by its isFirst flag, and both paths end in OpenActivityReal.
 * The channel switch at activityConfig[2] turns the activity flow off when it is 0.
 */
using System;
using System.Collections.Generic;
using superFunction;
using UnityEngine;

public class HeaderViewModel : ViewModel
{
    /// <summary>
    /// List pushed in by SetActivity and read by OpenActivity(true) instead of asking the server;
    /// it stays null until SetActivity has run.
    /// </summary>
    List<ActorEvent> actorEventList;

    public HeaderViewModel()
    {
    }

    public long GetGold()
    {
        return GameData.actor.GetMoney(91).amount;
    }

    public long GetCrystal()
    {
        return GameData.actor.GetMoney(92).amount;
    }

    public int GetFitness()
    {
        return GameData.actor.fitness.value;
    }

    public int GetMaxFitness()
    {
        // The maximum comes from the actor's level record, not from the fitness attribute, so it
        // changes when the actor levels up.
        return GameData.actor.actorLevel.fitness;
    }

    public override string[] InterestedNotifications()
    {
        return new string[] { "MONEY_CHANGED", "FITNESS_CHANGED", "ACTOR_CHANGED", "TASK_STATUS_CHANGE", "SHOP_DASHBOARD_CHANGED_HEAD" };
    }

    public override void HandleNotification(Notice notice)
    {
        Log.Debug("Received notice:", notice.Name, notice.Body);

        // All handled names lead to the same refresh, so views re-read every getter rather than
        // only the value that changed.
        switch (notice.Name)
        {
            case "MONEY_CHANGED":
            case "FITNESS_CHANGED":
            case "ACTOR_CHANGED":
            case "TASK_STATUS_CHANGE":
            case "CHAPTER_CHANGED":
            case "SHOP_DASHBOARD_CHANGED_HEAD":
                DispatchChange();
                break;
        }
    }

    /// <summary>
    /// Returns true as soon as any task in either the normal or the random-daily group has
    /// completed status. A missing tasks map or missing groups count as nothing completed. Example:
    /// every normal task still in progress and one random task completed gives true.
    /// </summary>
    public bool TaskStatusCompleted()
    {
        if (GameData.actor.tasks == null)
        {
            return false;
        }
        IntJsonMap<IntJsonMap<ActorTask>> actorTasks = GameData.actor.tasks;
        bool isCompleted = false;
        IntJsonMap<ActorTask> normalTasks;
        GameData.actor.tasks.TryGetValue(GameConstant.TASK_TYPE_NORMAL, out normalTasks);
        IntJsonMap<ActorTask> randomTasks;
        GameData.actor.tasks.TryGetValue(GameConstant.TASK_TYPE_RANDOM_DAILY, out randomTasks);
        // One branch per combination of present groups, so a group that is absent is never
        // iterated; when both exist, the normal group is scanned first.
        if (normalTasks == null && randomTasks == null)
        {
            isCompleted = false;
            return isCompleted;
        }
        else if (normalTasks != null && randomTasks == null)
        {
            isCompleted = false;
            foreach (var kv in normalTasks)
            {
                ActorTask task = kv.Value;
                if (task.status == GameConstant.TASK_STATUS_COMPLETED)
                {
                    isCompleted = true;
                    return isCompleted;
                }
            }
        }
        else if (normalTasks == null && randomTasks != null)
        {
            isCompleted = false;
            foreach (var kv in randomTasks)
            {
                ActorTask task = kv.Value;
                if (task.status == GameConstant.TASK_STATUS_COMPLETED)
                {
                    isCompleted = true;
                    return isCompleted;
                }
            }
        }
        else
        {
            isCompleted = false;
            foreach (var kv in normalTasks)
            {
                ActorTask task = kv.Value;
                if (task.status == GameConstant.TASK_STATUS_COMPLETED)
                {
                    isCompleted = true;
                    return isCompleted;
                }
            }
            foreach (var kv in randomTasks)
            {
                ActorTask task = kv.Value;
                if (task.status == GameConstant.TASK_STATUS_COMPLETED)
                {
                    isCompleted = true;
                    return isCompleted;
                }
            }
        }

        return isCompleted;

    }

    /// <summary>
    /// Shows the activity when the account is young or the panel hasn't been recorded as opened
    /// today. Days is whole days, so an account created 3 days 20 hours ago still gives Days = 3
    /// and returns true.
    /// </summary>
    public bool IsShowActivityToday()
    {
        long currentTime = TimeUtil.ServerMilliseconds;
        long createTime = GameData.actor.createTime;
        long intervalTime = currentTime - createTime;
        TimeSpan timeSpan = TimeSpan.FromMilliseconds(intervalTime);

        string today = DateTime.Now.ToString("yyyy-MM-dd");
        {
            var lastOpenActivityDateTime = PlayerPrefs.GetString("PREFS_KEY_LAST_OPEN_ACTIVITY" + GameData.actor.id);
            // Past the young-account window, the result depends on the date string stored per
            // actor id: a stored value equal to today's local "yyyy-MM-dd" gives false, and
            // anything else gives true.
            if (timeSpan.Days <= 3 || !(lastOpenActivityDateTime.Equals(today)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The list is stored before the event fires, so a listener registered by OpenActivity(true)
    /// finds it set when its callback runs.
    /// </summary>
    public void SetActivity(List<ActorEvent> _actorEventList)
    {
        this.actorEventList = _actorEventList;
        SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "ActivityGetFirstData");
    }

    /// <summary>
    /// isFirst uses the list pushed in by SetActivity; other calls fetch a fresh list from the
    /// server. Both routes hand the list to OpenActivityReal.
    /// </summary>
    public void OpenActivity(bool isFirst = false)
    {
        int switchActivity = 0;
        switchActivity = GameConfig.Channel.activityConfig[2];

        // With the switch off, a first-time open still fires "ActivityView_over" so whatever waits
        // for the first activity view can continue.
        if (switchActivity == 0)
        {
            if (isFirst)
            {
                SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "ActivityView_over");
            }
            return;
        }

        if (isFirst)
        {
            if(this.actorEventList != null)
            {
                OpenActivityReal(isFirst, this.actorEventList);
            }
            else
            {
                // The pushed list hasn't arrived yet, so show the loading HUD and wait once for
                // SetActivity's event, then open with the list it stored.
                HUDView.Show();
                SuperFunction.SuperFunctionCallBack0 callback0 = (_index) => {
                    HUDView.Remove();
                    OpenActivityReal(isFirst, this.actorEventList);
                };
                SuperFunction.Instance.AddOnceEventListener(APIGame.Instance().gameObject, "ActivityGetFirstData", callback0);
            }
            return;
        }
        // On a failed response check the HUD is still removed but nothing opens and no close event
        // is sent.
        HUDView.Show();
        GameService.GetActivity(delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response))
            {
                Result<List<ActorEvent>> result = response.message as Result<List<ActorEvent>>;
                List<ActorEvent> actorEventList = result.result;
                OpenActivityReal(isFirst, actorEventList);
            }
        });

    }

    /// <summary>
    /// An empty list sends ACTIVITY_CLOSE with false and, on a first open, releases the
    /// "ActivityView_over" waiters; a non-empty list sends true and asks LoginModule to show the
    /// view with the list and the isFirst flag.
    /// </summary>
    private void OpenActivityReal(bool _isFirst, List<ActorEvent> _actorEventList)
    {
        if (_actorEventList.Count == 0)
        {
            APIGame.eventManager.Dispatcher(EventNotifyType.ACTIVITY_CLOSE, false);

            if (_isFirst)
            {
                SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "ActivityView_over");
            }
        }
        else
        {
            APIGame.eventManager.Dispatcher(EventNotifyType.ACTIVITY_CLOSE, true);
            APIGame.moduleManager.DispaterEventToModule("LoginModule", "ActivityView_show", new object[] { _actorEventList, _isFirst });
        }
    }

    /// <summary>
    /// Refreshes only the ACTIVITY_CLOSE flag from a server fetch, without opening the view or
    /// showing the loading HUD; it does nothing while the channel switch is 0.
    /// </summary>
    public void CheckActivity()
    {
        int switchActivity = 0;
        switchActivity = GameConfig.Channel.activityConfig[2];

        if (switchActivity == 0)
        {
            return;
        }

        GameService.GetActivity(delegate (ServiceResponse response) {
            if (GameUtil.CheckResponse(response))
            {
                Result<List<ActorEvent>> result = response.message as Result<List<ActorEvent>>;
                List<ActorEvent> actorEventList = result.result;

                if (actorEventList.Count == 0)
                {
                    APIGame.eventManager.Dispatcher(EventNotifyType.ACTIVITY_CLOSE, false);
                }
                else
                {
                    APIGame.eventManager.Dispatcher(EventNotifyType.ACTIVITY_CLOSE, true);
                }
            }
        });
    }

    private List<ActorEvent> TestActivity()
    {
        List<ActorEvent> actorEventList = new List<ActorEvent>();
        for (int i = 0; i < 4; i++)
        {
            ActorEvent actorEvent = new ActorEvent();
            actorEvent.@event = new EventVO();
            actorEvent.@event.sn = i + 1;
            actorEvent.@event.imageUrl = "https://resources.example/inappresource/test.$<language>.jpg";
            actorEvent.@event.endTime = 1509292800000;

            actorEventList.Add(actorEvent);
        }
        return actorEventList;
    }
}
