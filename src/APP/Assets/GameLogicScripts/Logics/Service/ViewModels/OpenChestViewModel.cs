/*
 * Backs the chest-opening screen: it supplies five fixed card entries, checks the actor's daily
 * lucky-chest record for a mercenary, and wraps three chest server calls (replace, accept all,
 * select one). Each server call shows MainMaskView before the request and removes it when the
 * response arrives. The decoded ActorStatefulChestVO, plus ActorChanges for accept and select,
 * goes to the caller's callback only if GameUtil.CheckResponse passes. SendChestClose raises
 * ACTOR_CHEST_OPENED on the actor, which MineArenaViewModel turns into its OnMineChestReceive
 * hook.
 */
using UnityEngine;
using System.Collections.Generic;

public class OpenChestViewModel : ViewModel
{
	public OpenChestViewModel ()
	{
	}

	public override string[] InterestedNotifications ()
	{
		return new string[] {
		};
	}

	public override void HandleNotification (Notice notice)
	{
		switch (notice.Name) {
		}
	}

	/// <summary>
	/// Builds a fresh list of five cards with amounts 1 through 5. Nothing is read from game data,
	/// so each call returns new, identical entries.
	/// </summary>
	public List<ChestCardVO> GetChestCards ()
	{
		List<ChestCardVO> chestCardVOs = new List<ChestCardVO> ();

		chestCardVOs.Add (new ChestCardVO {
			amount = 1
		});

		chestCardVOs.Add (new ChestCardVO {
			amount = 2
		});

		chestCardVOs.Add (new ChestCardVO {
			amount = 3
		});

		chestCardVOs.Add (new ChestCardVO {
			amount = 4
		});

		chestCardVOs.Add (new ChestCardVO {
			amount = 5
		});

		return chestCardVOs;
	}

	/// <summary>
	/// Scans the daily lucky-chest record one entry at a time. A missing record or a null mercenary
	/// list counts as not containing the id, so an actor with no record gets false rather than an
	/// exception.
	/// </summary>
	public bool ContainsLuckyCard (int mercenaryId)
	{
		if (GameData.actor.dailyLuckyChestRecord == null || GameData.actor.dailyLuckyChestRecord.mercenaries == null) {
			return false;
		}

		foreach (int item in GameData.actor.dailyLuckyChestRecord.mercenaries) {
			if (item == mercenaryId) {
				return true;
			}
		}

		return false;
	}

	public void SendChestClose ()
	{
		GameData.actor.Notify (GameEvent.ACTOR_CHEST_OPENED, null);
	}

	/// <summary>
	/// Sends a one-element id list; for example, mercenaryId 12 becomes [12]. On a failed response
	/// the mask is still removed, but the callback is not called.
	/// </summary>
	public void ReplaceChestCards (int mercenaryId, System.Action<ActorStatefulChestVO> callback)
	{
		List<int> params_list = new List<int> {mercenaryId};

		MainMaskView.Show ();
		GameService.ReplaceChestCards (params_list, delegate(ServiceResponse response) {
			MainMaskView.Remove ();
			if (GameUtil.CheckResponse (response)) {
				Result<ActorStatefulChestVO> cards_result = response.message as Result<ActorStatefulChestVO>;
				ActorStatefulChestVO vo = cards_result.result;

				if (callback != null) {
					callback (vo);
				}
			}
		});
	}

	//领取全部
	public void AcceptChestCards (ActorStatefulChestVO chestVo, System.Action<ActorStatefulChestVO, ActorChanges> callback)
	{
		List<int> params_list = new List<int> ();
		// Only the dictionary keys are sent, so the values are ignored and the request carries one
		// id per distinct mercenary. An empty dictionary sends an empty list.
		foreach (KeyValuePair<int, int> item in chestVo.mercenaries) {
			params_list.Add (item.Key);
		}

		MainMaskView.Show ();
		GameService.AcceptChestCards (params_list, delegate(ServiceResponse response) {
			MainMaskView.Remove ();
			if (GameUtil.CheckResponse (response)) {
				Result<ActorStatefulChestVO> result = response.message as Result<ActorStatefulChestVO>;
				ActorStatefulChestVO chestResult = result.result;

				if (callback != null) {
					callback (chestResult, result.changes);
				}
			}
		});
	}

	/// <summary>
	/// sn is sent unchanged alongside the mercenary id. The response is handled the same way as in
	/// AcceptChestCards.
	/// </summary>
	public void SelectChestCard (int mercenaryId, int sn, System.Action<ActorStatefulChestVO, ActorChanges> callback)
	{
		MainMaskView.Show ();
		GameService.SelectChestCard (mercenaryId, sn, delegate(ServiceResponse response) {
			MainMaskView.Remove ();
			if (GameUtil.CheckResponse (response)) {
				Result<ActorStatefulChestVO> result = response.message as Result<ActorStatefulChestVO>;
				ActorStatefulChestVO chestResult = result.result;

				if (callback != null) {
					callback (chestResult, result.changes);
				}
			}
		});
	}
}
