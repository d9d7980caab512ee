/*
 * Fills one row of a ranking-award table. Initialize must run first: it pulls two texts and an
 * award box from the GameObject's UIComponents. UpdatePrefab then shows a rank label, a ranking
 * value and the award for one RankingAwardVO.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;
using superTween;
    public class ArenaAwardCell : TableViewCell
    {
        private UIText _rankText;
        private UIText _rankNumText;
		private global::game.views.customComponent.GeneralAwardBox _awardBox;
        private UIComponents _components;

        public ArenaAwardCell()
            : base()
        {

        }

        public void Initialize(GameObject go)
        {
            _components = go.GetComponent<UIComponents>();
            InitComponets();
        }

        protected void InitComponets()
        {
            _rankText = _components.texts[0] as UIText;
            _rankNumText = _components.texts[1] as UIText;
            _awardBox = _components.objs[0].AddComponent<global::game.views.customComponent.GeneralAwardBox>();
            _awardBox.Initialize();

            UIUtils.SetFixFontSize(_rankNumText);
        }

        public void UpdatePrefab(RankingAwardVO challengeAwardVo, string label)
        {

            // The VO's own label wins over the passed label. Only when both are empty is the label
            // hidden and the ranking text moved to y 0; otherwise the ranking text sits at y -18
            // under the label.
            if (string.IsNullOrEmpty(label) && string.IsNullOrEmpty(challengeAwardVo.label))
            {
                _rankText.gameObject.SetActive(false);
                _rankNumText.rectTransform.DOAnchorPosY(0, 0f);
            }else if (!string.IsNullOrEmpty(challengeAwardVo.label))
            {
                _rankText.gameObject.SetActive(true);
                _rankText.text = challengeAwardVo.label;
                _rankNumText.rectTransform.DOAnchorPosY(-18f, 0.0f);
            }
            else
            {
                _rankText.gameObject.SetActive(true);
                _rankText.text = label;
                _rankNumText.rectTransform.DOAnchorPosY(-18f, 0.0f);
            }

            _awardBox.UpdatePrafab(challengeAwardVo.awardVo);

            // The ranking text is set through SuperTween's NextFrameCall rather than directly, and
            // the lambda keeps a reference to the VO until it runs.
            superTween.SuperTween.Instance.NextFrameCall(()=>_rankNumText.text = challengeAwardVo.ranking );
        }

    }
