/*
 * Shows a chest's rewards as six rows: gold, crystals, hero-card count, and guaranteed blue,
 * purple and orange cards. InitComponent pairs each row object with its text by prefab index.
 * UpdatePrafab then writes every text and shows a row only when its count is above zero, so a
 * row's text is always set even while it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game.views.customComponent
{
	/// <summary>
	/// What a chest gives: its gold (a range), its crystals, its number of hero cards, and the blue, purple and
	/// orange cards it is sure to hold. A row the chest does not give is hidden.
	/// </summary>
	public class GeneralAwardBox : CustormComponent
	{
		private GameObject _goldItem;
		private GameObject _crystalItem;
		private GameObject _cardItem;
		private GameObject _blueCardItem;
		private GameObject _purpleCardItem;
		private GameObject _orangeCardItem;

		private Text _goldText;
		private Text _crystalText;
		private Text _cardText;
		private Text _blueCardText;
		private Text _purpleCardText;
		private Text _orangeCardText;

		/// <summary>
		/// Row objects and texts are read by position: index 0 is gold, 1 crystals, 2 all cards, 3
		/// blue, 4 purple and 5 orange. The two lists must keep the same order in the prefab.
		/// </summary>
		protected override void InitComponent ()
		{
			_goldItem = uiComponents.objs [0];
			_crystalItem = uiComponents.objs [1];
			_cardItem = uiComponents.objs [2];
			_blueCardItem = uiComponents.objs [3];
			_purpleCardItem = uiComponents.objs [4];
			_orangeCardItem = uiComponents.objs [5];

			_goldText = uiComponents.texts [0];
			_crystalText = uiComponents.texts [1];
			_cardText = uiComponents.texts [2];
			_blueCardText = uiComponents.texts [3];
			_purpleCardText = uiComponents.texts [4];
			_orangeCardText = uiComponents.texts [5];
		}

		public void UpdatePrafab (AwardVO awardVO)
		{
			// A null award is replaced by a fresh AwardVO, so the rows below never dereference
			// null and show whatever that empty award holds.
			if (awardVO == null) {
				awardVO = new AwardVO ();
			}

			_goldItem.SetActive (awardVO.maxMoneyCount > 0);
			// Gold is shown as a range unless both ends match: min 100 and max 200 give "100-200",
			// while min and max 50 give "x50".
			_goldText.text = awardVO.minMoneyCount == awardVO.maxMoneyCount
				? "x" + awardVO.maxMoneyCount
				: awardVO.minMoneyCount + "-" + awardVO.maxMoneyCount;

			_crystalItem.SetActive (awardVO.crystalCount > 0);
			_crystalText.text = "x" + awardVO.crystalCount;

			_cardItem.SetActive (awardVO.totalCardAmount > 0);
			_cardText.text = "x" + awardVO.totalCardAmount;

			UpdateCardCount (_blueCardItem, _blueCardText, awardVO.blueCardCount);
			UpdateCardCount (_purpleCardItem, _purpleCardText, awardVO.purpleCardCount);
			UpdateCardCount (_orangeCardItem, _orangeCardText, awardVO.orangeCardCount);
		}

		/// <summary>
		/// Shared by the three guaranteed-card rows: a count of 0 hides the row, and the text still
		/// becomes "x0".
		/// </summary>
		private void UpdateCardCount (GameObject item, Text text, int count)
		{
			item.SetActive (count > 0);
			text.text = "x" + count;
		}
	}
}
