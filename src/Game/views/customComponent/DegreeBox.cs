using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace game.views.customComponent
{
    /// <summary>
    /// One endless-war degree (chapter) in the degree scroll of EndlessWarMainView: its number, a lock while the
    /// chapter is closed; a click hands its DegreeVO to Callback; the selected one is scaled up.
    /// </summary>
    public class DegreeBox : CustormComponent
    {
        private const float SCALE_BIG = 1.2f;
        private const float SCALE_SMALL = 1f;
        private const float SCALE_TIME = 0.15f;

        private UIText _degreeText;
        private Image _lockImage;

        public DegreeVO degreeVo { get; private set; }

        public Action<DegreeVO> Callback { get; set; }

        /// <summary>
        /// The click is registered on the whole box, not on a child.
        /// </summary>
        protected override void InitComponent()
        {
            _degreeText = uiComponents.texts[0] as UIText;
            _lockImage = uiComponents.images[0];
            UIEventTrigger.Get(gameObject).onClick = OnClick;
        }

        /// <summary>
        /// Shows the degree; index is its place in the scroll (the degree of sn n is child n - 1).
        /// </summary>
        public void UpdatePrafab(DegreeVO vo, int index)
        {
            degreeVo = vo;
            // The sibling index keeps the scroll in index order, whatever order the boxes are
            // updated in.
            transform.SetSiblingIndex(index);
            gameObject.SetActive(true);
            string number;
            // The degrees map gives the text for an sn; an sn missing from it shows the sn itself.
            _degreeText.text = vo.degrees.TryGetValue(vo.sn, out number) ? number : vo.sn.ToString();
            _lockImage.gameObject.SetActive(vo.locked);
        }

        public void TweenScaleToBig()
        {
            transform.DOScale(SCALE_BIG, SCALE_TIME);
        }

        public void TweenScaleToSmall()
        {
            transform.DOScale(SCALE_SMALL, SCALE_TIME);
        }

        /// <summary>
        /// A click before the first UpdatePrafab passes a null degreeVo to Callback.
        /// </summary>
        private void OnClick(GameObject go)
        {
            if (Callback != null)
            {
                Callback(degreeVo);
            }
        }
    }
}
