/*
 * Builds the training-ground views of chapter and site progress by merging static chapter data
 * from DataHelper with the actor's saved progress from GameData.actor. It also turns a site into a
 * TrainInfoVO for display and starts a training combat after sending an analytics action. The two
 * chapter getters differ only in the chapter group they pass, and both rebuild and return the
 * shared _actorChapters dictionary. A CHAPTER_CHANGED notification reaches HandleNotification and
 * raises RefreshTrainingGround so that subscribers can rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TrainingGroundsViewModel : ViewModel
{
    /// <summary>
    /// Holds the result of the most recent chapter getter call. Each call replaces it with a new
    /// dictionary, so a caller holding the previous one keeps the old object.
    /// </summary>
    private Dictionary<int, ActorChapter> _actorChapters;

    #region RefreshTrainingGround
    public event Action RefreshTrainingGround
    {
        add
        {
            _refreshTrainingGround += value;
        }
        remove
        {
            _refreshTrainingGround -= value;
        }
    }

    /// <summary>
    /// Backing delegate for RefreshTrainingGround, invoked directly from HandleNotification; it is
    /// null while nobody subscribes.
    /// </summary>
    private Action _refreshTrainingGround;

    #endregion

    public Dictionary<int, ActorChapter> GetActorChapters()
    {
        _actorChapters = new Dictionary<int, ActorChapter>();
        Dictionary<int, Chapter> _chapters = DataHelper.GetChapters(2);
        foreach (var pair in _chapters)
        {
            var actorChapter = GameData.actor.GetActorChapter(2, pair.Key);
            // A chapter with no saved progress gets a fresh ActorChapter built from the static
            // chapter.
            if (actorChapter == null)
            {
                _actorChapters[pair.Key] = ActorChapter.TransformFromChapter(pair.Value);
            }
            else
            {
                // The saved chapter object itself is stored, and any missing sites are then added
                // to it in place. Sites are filled in only when the counts differ, so equal counts
                // are taken as a complete set.
                _actorChapters[pair.Key] = actorChapter;
                //添加actorChapter内没有的site
                if (actorChapter.sites.Count != pair.Value.sites.Count)
                {
                    foreach (var site in pair.Value.sites)
                    {
                        if (!actorChapter.sites.ContainsKey(site.Key))
                        {
                            actorChapter.sites[site.Key] = ActorSite.TransformFromSite(site.Value);
                        }
                    }
                }
            }
        }

        return _actorChapters;
    }


    public Dictionary<int, ActorChapter> GetAdvanceActorChapters()
    {
        _actorChapters = new Dictionary<int, ActorChapter>();
        // Same merge as GetActorChapters, but using the other chapter group for both the static
        // data and the saved progress.
        Dictionary<int, Chapter> _chapters = DataHelper.GetChapters(7);
        foreach (var pair in _chapters)
        {
            var actorChapter = GameData.actor.GetActorChapter(7, pair.Key);
            if (actorChapter == null)
            {
                _actorChapters[pair.Key] = ActorChapter.TransformFromChapter(pair.Value);
            }
            else
            {
                _actorChapters[pair.Key] = actorChapter;
                //添加actorChapter内没有的site
                if (actorChapter.sites.Count != pair.Value.sites.Count)
                {
                    foreach (var site in pair.Value.sites)
                    {
                        if (!actorChapter.sites.ContainsKey(site.Key))
                        {
                            actorChapter.sites[site.Key] = ActorSite.TransformFromSite(site.Value);
                        }
                    }
                }
            }
        }

        return _actorChapters;
    }


    public TrainInfoVO GetTrainInfoVO(ActorSite actorSite)
    {
        // Combines the static site data (id, map, awards) with the actor's status for that site.
        Site site = actorSite.site;
        TrainInfoVO trainInfoVO = new TrainInfoVO();
        trainInfoVO.siteId = site.id;
        trainInfoVO.siteMap = site.siteMap;
        trainInfoVO.awards = site.GetSiteAward();
        trainInfoVO.status = actorSite.status;
        return trainInfoVO;
    }


    public void StartCombat(TrainInfoVO trainInfoVO)
    {
        // Logs a training start user action for the site before the combat begins.
        APIGame.ddnaManager.SendUserAction("training", "start", trainInfoVO.siteId.ToString(),
            string.Empty, string.Empty);
        GameUtil.StartCombat(trainInfoVO.siteId, null, null, false);
    }


    public override string[] InterestedNotifications()
    {
        return new string[]
        {
            "CHAPTER_CHANGED"
        };
    }


    public override void HandleNotification(Notice notice)
    {
        string str = notice.Name;
        if (str != null)
        {
            if (str == "CHAPTER_CHANGED")
            {
                // With no subscribers the delegate is null and the notice is dropped; any other
                // notice name only logs.
                if (this._refreshTrainingGround != null)
                {
                    this._refreshTrainingGround();
                }
                return;
            }
        }
        Log.Debug("nothing to do !");
    }
}
