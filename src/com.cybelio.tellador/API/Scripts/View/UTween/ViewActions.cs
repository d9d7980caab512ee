/*
 * Factory of preset view tweens, each lasting 0.3 seconds: scale between zero and one, a slide
 * between half the height below and y 0, and Image fades between alpha 0 and 1. Enter actions use
 * OutBack, which overshoots slightly, and exit actions use InBack. Each call returns a new action,
 * so a caller can change its ease without affecting anyone else.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UTween
{
    public static class ViewActions
    {
        private static readonly float animationDuration = 0.3f;

        /// <summary>
        /// 基础View小->大 (普通界面打开动画)
        /// </summary>
        /// <returns></returns>
        public static ITweenAction BaseViewEnterAction()
        {
            var scaleAction = new ScaleAction(Vector3.zero, Vector3.one, animationDuration);
            scaleAction.ease = Ease.OutBack;
            return scaleAction;
        }

        /// <summary>
        /// 基础View大->小 (普通界面关闭动画)
        /// </summary>
        /// <returns></returns>
        public static ITweenAction BaseViewExitAction()
        {
            var scaleAction = new ScaleAction(Vector3.one, Vector3.zero, animationDuration);
            scaleAction.ease = Ease.InBack;
            return scaleAction;
        }
        
        /// <summary>
        /// 基础Dialog下往上
        /// </summary>
        /// <returns></returns>
        public static ITweenAction MiddleViewEnterAction(Transform transform)
        {
            // The transform must be a RectTransform; otherwise the cast yields null and reading
            // rect throws. Example: height 600 starts at y -300 and rises to 0, keeping the
            // current x and z.
            float height = (transform as RectTransform).rect.height;
            Vector3 start = new Vector3(transform.localPosition.x,-height / 2,transform.localPosition.z);
            Vector3 end = new Vector3(transform.localPosition.x,0,transform.localPosition.z);
            PositionAction positionAction = new PositionAction(start, end, animationDuration);
            positionAction.ease = Ease.OutBack;
            return positionAction;
        }
        
        /// <summary>
        /// 基础Dialog上往下
        /// </summary>
        /// <returns></returns>
        public static ITweenAction MiddleViewExitAction(Transform transform)
        {
            float height = (transform as RectTransform).rect.height;
            // Always starts from y 0, whatever the current y is; for height 600 it ends at y -300.
            Vector3 start = new Vector3(transform.localPosition.x,0,transform.localPosition.z);
            Vector3 end = new Vector3(transform.localPosition.x,-height / 2,transform.localPosition.z);
            PositionAction positionAction = new PositionAction(start, end, animationDuration);
            positionAction.ease = Ease.InBack;
            return positionAction;
        }

        /// <summary>
        /// 基础界面透明度从透明到正常
        /// </summary>
        /// <returns></returns>
        public static ITweenAction FadeInAction()
        {
            // The target needs an Image when the action executes, or FadeAction throws.
            return new FadeAction(0,1,animationDuration);
        }

        /// <summary>
        /// 基础界面透明度从正常到透明
        /// </summary>
        /// <returns></returns>
        public static ITweenAction FadeOutAction()
        {
            return new FadeAction(1,0,animationDuration);
        }
    }
}
