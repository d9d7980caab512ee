/*
 * Fills one row of an award table whose reward is drawn by a CardAwardBox into a separate card
 * object. Initialize must run before either UpdatePrefab overload: one takes a predefined chest VO
 * and the other a RankingAwardVO.
 */
using System;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using superTween;
using gameObjectFactory;

    public class EndlessAwardCell : TableViewCell
    {
        private UIText _rankText;
        private UIText _rankNumText;
		private global::game.views.customComponent.CardAwardBox _awardBox;
        private GameObject _cardItem;
        private UIComponents _components;
		public EndlessAwardCell ():base()
        {

        }

		public void Initialize(GameObject go)
        {
            _components = go.GetComponent<UIComponents>();
            InitComponets();
        }

		protected void InitComponets()
		{
			_rankText = _components.texts [0] as UIText;
			_rankNumText = _components.texts [1] as UIText;
			_awardBox = _components.objs [0].AddComponent<global::game.views.customComponent.CardAwardBox> ();
			_awardBox.Initialize ();
			_cardItem = _components.objs [1];
			// The card object is reparented under this cell and hidden, and it is handed to the
			// award box on every update.
			_cardItem.transform.SetParent (this.transform);
			_cardItem.SetActive (false);
		}

		public void UpdatePrefab (ActorPredefinedChestVO challengeAwardVo, string label)
        {

            // An empty label hides the label text and puts the number at y 0; otherwise the number
            // drops to y -18 below the label.
            if (string.IsNullOrEmpty(label))
            {
                _rankText.gameObject.SetActive(false);
                _rankNumText.rectTransform.DOAnchorPosY(0, 0f);
            }
            else
            {
                _rankText.gameObject.SetActive(true);
                _rankNumText.rectTransform.DOAnchorPosY(-18, 0f);
            }

            _rankText.text = label;
			// The ranking shown is the part of sn after the first dash, so "3-10" gives "10". An
			// sn without a dash throws on temp[1].
			string[] temp = challengeAwardVo.sn.Split ('-');
			_rankNumText.text = temp [1];
			_awardBox.UpdatePrafab (_cardItem,challengeAwardVo);
        }

		public void UpdatePrefab (RankingAwardVO challengeAwardVo, string label)
		{

			if (string.IsNullOrEmpty(label))
			{
				_rankText.gameObject.SetActive(false);
				_rankNumText.rectTransform.DOAnchorPosY(0, 0f);
			}
			else
			{
				_rankText.gameObject.SetActive(true);
				_rankNumText.rectTransform.DOAnchorPosY(-18, 0f);
			}

			_rankText.text = label;
			_rankNumText.text = challengeAwardVo.ranking;
			_awardBox.UpdatePrafab (_cardItem,challengeAwardVo.awardVo);
		}
    }
