/*
 * Shows one race mercenary as a card with a kill tag. InitComponent wires the card and the click,
 * and UpdatePrafab binds a RaceMercenaryVO. ChangeCardDisableState toggles the card between
 * greyed-with-tag and normal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using gameObjectFactory;

	public class MercenaryCard : CustormComponent
	{
		public Image killTag;
		public GameObject bossItem;
		public ActiveCard monsterCard;

		public Action<MercenaryCard, RaceMercenaryVO> Callback;

		private RaceMercenaryVO _mercenaryVo;
		protected bool _active;

		public MercenaryCard ()
		{
		}

		protected override void InitComponent()
		{
			killTag = uiComponents.images [0];
			bossItem = uiComponents.objs [0];

			monsterCard = bossItem.AddComponent<ActiveCard> ();
			monsterCard.Initialize ();

			killTag.gameObject.SetActive (false);

			// A click before UpdatePrafab passes a null VO to Callback.
			UIEventTriggerInScrollRect.Get (this).onClick = delegate(GameObject p) {
				if (Callback != null) {
					Callback (this, _mercenaryVo);
				}
			};
		}

		public void UpdatePrafab (RaceMercenaryVO mercenaryVo)
		{
			_mercenaryVo = mercenaryVo;

			monsterCard.UpdatePrafab (mercenaryVo.enemyVo);
			// Only the tag follows disable here; greying happens only through DisableCard.
			killTag.gameObject.SetActive (mercenaryVo.disable);
		}

		public void ChangeCardDisableState()
		{
			// Flips disable on the bound VO itself, so UpdatePrafab must have run first.
			_mercenaryVo.disable = !_mercenaryVo.disable;
			if (_mercenaryVo.disable)
			{
				DisableCard ();
			}
			else
			{
				UnDisableCard ();
			}
		}

		public void DisableCard ()
		{
			killTag.gameObject.SetActive (true);
			monsterCard.Grey ();
		}

		public void UnDisableCard ()
		{
			killTag.gameObject.SetActive (false);
			monsterCard.UnGrey ();
		}

		public RaceMercenaryVO raceMercenaryVo
		{
			get { return _mercenaryVo; }
		}
	}
