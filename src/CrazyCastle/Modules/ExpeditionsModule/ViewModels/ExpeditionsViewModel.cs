/*
 * Keeps the expedition (entrust task) dashboard and points GameData.actorEntrustTaskDashboard at
 * the same object. Refresh and membership notices refetch it from the server, while update and
 * delete notices edit one slot in place. Every change raises OnExpeditionTaskPickCallBack with the
 * dashboard, and a refetch also raises OnMembershipChange. The remaining methods sort tasks and
 * build hero cards marked by tag and by whether an expedition already uses them.
 */
using System.Collections.Generic;
using System;
using System.Linq;

using UnityEngine.SceneManagement;
using UnityEngine;

public class ExpeditionsViewModel : ViewModel {

	public event Action<ActorEntrustTaskDashboard> OnExpeditionTaskPickCallBack;
    /// <summary>
    /// Null until the first successful refresh; update, delete and FormationHeroCardVos dereference
    /// it.
    /// </summary>
    public ActorEntrustTaskDashboard dashboard;
    public event Action OnMembershipChange; //当出战阵容pve/pvp变换时发送该通知

    public ExpeditionsViewModel() { }


    public override string[] InterestedNotifications() {
    	return new string[]{
    		"REFRESH_EXPEDITION_TASK",
            "UPDATE_EXPEDITION_TASK",
            "DELETE_EXPEDITION_TASK",
            "MEMBERSHIP_CHANGED"
    	};
    }
 

	public override void HandleNotification(Notice notice) {
		switch (notice.Name) {
			case "REFRESH_EXPEDITION_TASK":
			RefreshExpedition();
			break;
            case "UPDATE_EXPEDITION_TASK":
            ActorEntrustTaskVO task = notice.Body as ActorEntrustTaskVO;
            UpdateExpeditionTask(task);
            break;
            case "DELETE_EXPEDITION_TASK":
            DeleteExpeditionTask(notice.Body as ActorEntrustTaskVO);
            break;
            case "MEMBERSHIP_CHANGED":
            MembershipChange();
            break;
			default:
			Log.Debug("nothing to do !");
			break;
		}
	}

    //更新某一个任务状态
    private void UpdateExpeditionTask(ActorEntrustTaskVO task) {
        // Tasks are keyed by slot, so an update replaces whatever task held that slot.
        dashboard.tasks[task.slot] = task;
        GameData.actorEntrustTaskDashboard = dashboard;
        if (OnExpeditionTaskPickCallBack != null)
            OnExpeditionTaskPickCallBack(dashboard);
    }

    private void DeleteExpeditionTask(ActorEntrustTaskVO task) {
        dashboard.tasks.Remove(task.slot);
        GameData.actorEntrustTaskDashboard = dashboard;
        if (OnExpeditionTaskPickCallBack != null)
            OnExpeditionTaskPickCallBack(dashboard);
    }

	//刷新远征
    private void RefreshExpedition(Action callback = null) {
        // The optional callback runs after OnExpeditionTaskPickCallBack and before
        // OnMembershipChange; a failed response changes nothing.
        HUDView.Show();
        GameService.EntrustTaskDashboard(delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response)) {
                Result<ActorEntrustTaskDashboard> result = response.message as Result<ActorEntrustTaskDashboard>;
                dashboard = result.result;
                GameData.actorEntrustTaskDashboard = dashboard;
                if (OnExpeditionTaskPickCallBack != null)
                    OnExpeditionTaskPickCallBack(dashboard);

                if (callback != null)
                    callback();

                if (OnMembershipChange != null)
                    OnMembershipChange();
            }
        });
    }

    /// <summary>
    /// A lineup change refetches the whole dashboard instead of editing it.
    /// </summary>
    private void MembershipChange() {
        RefreshExpedition();
    }

	/// 根据任务状态排序
    public List<ActorEntrustTaskVO> SortEntrustTask(List<ActorEntrustTaskVO> list) {
        // Completed tasks sort first, then failed, then accepted, then the rest. Accepted tasks
        // are ordered by earliest end time (acceptTime + duration), and all other ties by slot.
        // The list is sorted in place and returned.
        list.Sort(delegate (ActorEntrustTaskVO x, ActorEntrustTaskVO y) {
            if (x.status == GameConstant.ENTRUST_TASK_STATUS_COMPLETED 
                && y.status != GameConstant.ENTRUST_TASK_STATUS_COMPLETED) {
                return -1;
            } else if (x.status != GameConstant.ENTRUST_TASK_STATUS_COMPLETED 
                && y.status == GameConstant.ENTRUST_TASK_STATUS_COMPLETED) {
                return 1;
            }

            if (x.status == GameConstant.ENTRUST_TASK_STATUS_FAILED 
                && y.status != GameConstant.ENTRUST_TASK_STATUS_FAILED) {
                return -1;
            } else if (x.status != GameConstant.ENTRUST_TASK_STATUS_FAILED 
                && y.status == GameConstant.ENTRUST_TASK_STATUS_FAILED) {
                return 1;
            }

            if (x.status == GameConstant.ENTRUST_TASK_STATUS_ACCEPTED 
                && y.status != GameConstant.ENTRUST_TASK_STATUS_ACCEPTED) {
                return -1;
            } else if (x.status != GameConstant.ENTRUST_TASK_STATUS_ACCEPTED 
                && y.status == GameConstant.ENTRUST_TASK_STATUS_ACCEPTED) {
                return 1;
            }

            if (x.status == GameConstant.ENTRUST_TASK_STATUS_ACCEPTED 
                && y.status == GameConstant.ENTRUST_TASK_STATUS_ACCEPTED) {
                return (x.acceptTime + x.task.duration).CompareTo(y.acceptTime + y.task.duration);
            }

            return x.slot.CompareTo(y.slot);
        });

        return list;
    }

    public List<HeroCardVO> FormationHeroCardVos(int sortTag) {
        List<HeroCardVO> heroCardVos = new List<HeroCardVO>();
        List<ActorMercenary> mercenaries = GameData.actor.mercenaries.Values.ToList();
        foreach(ActorMercenary each in mercenaries) {
            HeroCardVO element = HeroCardVO.TransformActorMercenary(each);
            // A card counts as entrusted if its id is a key in any task's mercenaries map; the
            // scan stops at the first hit.
            foreach(KeyValuePair<int,ActorEntrustTaskVO> task in dashboard.tasks) {
                ActorEntrustTaskVO vo = task.Value;
                if(vo.mercenaries != null) {
                    foreach (KeyValuePair<int,int> each2 in vo.mercenaries) {
                        int mercenaryId = each2.Key;
                        if (mercenaryId == element.id) {
                            element.isEntrust = true;
                            break;
                        }
                    }
                }
                if (element.isEntrust)
                    break;
            }
            // sortTag marks cards whose mercenary config carries that tag, which moves them to the
            // front in the sort below.
            element.isTag = DataHelper.GetMercenary(element.id).HasTag(sortTag);
            heroCardVos.Add(element);
        }
        
        // Tagged cards come first, then cards not on an expedition, then higher level, lower
        // rarity and higher id. E.g. of two level-10 cards with rarity 2 and 3, rarity 2 comes
        // first.
        heroCardVos.Sort(delegate (HeroCardVO x, HeroCardVO y) {
            if(x.isTag && !y.isTag) {
                return -1;
            } else if (!x.isTag && y.isTag) {
                return 1;
            }

            if (x.isEntrust && !y.isEntrust) {
                return 1;
            } else if (!x.isEntrust && y.isEntrust) {
                return -1;
            }

            int lvcompar = (x.level).CompareTo(y.level);
            int rarecompar = (x.rarity).CompareTo(y.rarity);
            int idcompar = (x.id).CompareTo(y.id);
            
            int result = lvcompar != 0 ? -lvcompar : (rarecompar != 0 ? rarecompar : -idcompar);
            return result;
        });
        return heroCardVos;
    }
}
