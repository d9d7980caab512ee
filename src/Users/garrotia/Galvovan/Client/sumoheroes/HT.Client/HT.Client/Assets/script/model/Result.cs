/*
 * Wraps an API response: the typed result, actor changes, and server messages keyed by topic.
 * SetMessages decodes the raw messages data into typed objects and keeps only the known keys.
 * Apply later pushes those objects and the top-level changes into GameData and notifies the actor
 * of each change. SetMessages must run before Apply for messages to have any effect. Apply does
 * nothing until both GameData.initialBean and GameData.actor exist.
 */
using System.Collections.Generic;
using FullSerializer;
using superFunction;
using System;

/// <summary>
/// API transform class.
/// </summary>
public class Result<T> : IResult
{
    public T result { get; set; }

    public ActorChanges changes { get; set; }

    public Dictionary<string, object> messages { get; set; }

    public void SetMessages(fsData data)
    {
        // A missing or JSON null messages value clears any earlier messages.
        if (data == null || data.IsNull)
        {
            messages = null;
        }
        else if (data.IsDictionary)
        {
            var d = data.AsDictionary;
            messages = new Dictionary<string, object>(d.Count);
            fsData msg;
            // Unknown keys are dropped. For actor, monthlyPass, membership and restart, the value
            // arrives as a list and only its first element is kept. The other keys keep the whole
            // list.
            if (d.TryGetValue("actor", out msg))
            {
                var initialBean = Utils.First(JSON.Decode<List<InitialBean>>(msg));
                messages.Add("actor", initialBean);
            }
            if (d.TryGetValue("task", out msg))
            {
                messages.Add("task", JSON.Decode<List<ActorTask>>(msg));
            }
            if (d.TryGetValue("monthlyPass", out msg))
            {
                var t = Utils.First(JSON.Decode<List<ActorTimeAttribute>>(msg));
                messages.Add("monthlyPass", t);
            }
            if (d.TryGetValue("membership", out msg))
            {
                var t = Utils.First(JSON.Decode<List<ActorMembership>>(msg));
                messages.Add("membership", t);
            }
            if (d.TryGetValue("restart", out msg))
            {
                var b = Utils.First(JSON.Decode<List<bool>>(msg));
                messages.Add("restart", b);
            }
            if (d.TryGetValue("chest", out msg))
            {
                messages.Add("chest", JSON.Decode<List<ActorChest>>(msg));
            }
            if (d.TryGetValue("changes", out msg))
            {
                messages.Add("changes", JSON.Decode<List<ActorChanges>>(msg));
            }
            if (d.TryGetValue("titleUnlock", out msg))
            {
                messages.Add("titleUnlock", JSON.Decode<List<int>>(msg));
            }
            if (d.TryGetValue("topup", out msg))
            {
                messages.Add("topup", JSON.Decode<List<ActorTopupMessage>>(msg));
            }
        }
        else
        {
            // Anything other than null or an object, such as an array or a string, is rejected.
            throw new Exception("Unexpected fsData for messages. > " + data.Type);
        }
    }

    public void Apply()
    {
        // Before login data exists nothing is applied, not even changes.
        if (GameData.initialBean == null || GameData.actor == null)
            return;
        if (!Utils.IsEmpty(messages))
        {
            // Messages are handled in dictionary order. An exception stops the remaining messages
            // but is only logged, so the changes below are still applied.
            try
            {
                foreach (var m in messages)
                {
                    switch (m.Key)
                    {
                        case "actor":
                            {
                                var b = m.Value as InitialBean;
                                if (b != null)
                                {
                                    // The new initial bean replaces the old one before listeners
                                    // are notified, and SelectUrls then runs on it.
                                    GameData.initialBean = b;
                                    GameData.actor.Notify("ACTOR_CHANGED");
                                    GameData.initialBean.SelectUrls();
                                }
                                break;
                            }
                        case "changes":
                            {
                                var t = m.Value as List<ActorChanges>;
                                // Only the first ActorChanges in the list is applied.
                                GameData.actor.UpdateWithChanges(t[0]);
                                break;
                            }
                        case "chest":
                            {
                                var t = m.Value as List<ActorChest>;
                                GameUtil.AddPromotionResultBox(t);
                                break;
                            }
                        case "topup":
                            {
                                var t = m.Value as List<ActorTopupMessage>;
                                object obj;
                                // The purchase-end notice, carrying the first top-up's
                                // acquisitions, is sent only when the same response has no chest
                                // message.
                                messages.TryGetValue("chest", out obj);
                                if (obj == null && t != null && t.Count > 0)
                                {
                                    GameData.actor.Notify("ACTOR_IAP_BUY_END", t[0].changes.acquisitions);
                                }
                                break;
                            }
                        case "task":
                            GameData.actor.UpdateTasks(m.Value as List<ActorTask>);
                            break;
                        case "monthlyPass":
                            GameData.actor.monthlyCard = m.Value as ActorTimeAttribute;
                            GameData.actor.Notify("MONTHLY_CARD_CHANGED");
                            break;
                        case "membership":
                            GameData.actor.membership = m.Value as ActorMembership;
                            SuperFunction.Instance.DispatchEvent(APIGame.Instance().gameObject, "MEMBERSHIP_DURING_PAYMENT", false);
                            GameData.actor.Notify("MEMBERSHIP_CHANGED");
                            break;
                        case "restart":
                            // A restart message triggers a version check; its boolean value is not
                            // read here.
                            GameUtil.CheckVersion();
                            break;
                        case "titleUnlock":
                            {
                                var t = m.Value as List<int>;
                                GameData.actor.UpdateNewTitle(t);
                                break;
                            }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Handle message got exception:", e);
            }
        }

        // The top-level changes are applied last, after all messages, whether or not any messages
        // were present.
        GameData.actor.UpdateWithChanges(this.changes);
    }
}
