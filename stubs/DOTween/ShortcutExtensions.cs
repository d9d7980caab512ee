// Stand-in for DOTween: the tween shortcuts on transforms, materials and components (move, scale, rotate, path, jump, shake, fade, kill).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return AxisTween(target, () => target.position, v => target.position = v, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return AxisTween(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return VectorTween(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, false);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return AxisTween(target, () => target.localScale, v => target.localScale = v, 0, endValue, duration, false);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotationTween(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotationTween(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        // Moves along a curve through the waypoints, starting where the transform is (the path mode only orients, which nothing asks for).
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode = PathMode.Full3D)
        {
            // pathType is not passed on, so a Linear path follows the same curve as CatmullRom
            // here, whereas DOTween joins Linear waypoints with straight segments.
            return PathPlugin.Create(target, () => target.position, v => target.position = v, path, duration);
        }

        // Moves to endValue while hopping numJumps times (at least once) jumpPower above the straight line.
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            Vector3 start = Vector3.zero;
            // Gives one Tweener, where DOTween's DOJump gives a Sequence.
            return new Tweener(target, duration, () => start = target.position, p =>
            {
                Vector3 value = Vector3.LerpUnclamped(start, endValue, p);
                float hop = p * jumps - (float)Math.Floor(p * jumps);
                if (p > 0f && p < 1f)
                {
                    value.y += jumpPower * 4f * hop * (1f - hop);
                }
                target.position = snapping ? Snap(value) : value;
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            return DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        }

        // Shakes around the start position (vibrato shakes a second, each turned randomness degrees on) and ends there.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            Vector3 start = Vector3.zero;
            int steps = Math.Max(2, (int)Math.Round(vibrato * duration));
            Vector3[] offsets = new Vector3[steps + 1];
            double angle = 0.0;
            for (int i = 0; i < steps; i++)
            {
                float size = fadeOut ? 1f - (float)i / steps : 1f;
                offsets[i] = i == 0 ? Vector3.zero : new Vector3(
                    strength.x * size * (float)Math.Cos(angle),
                    strength.y * size * (float)Math.Sin(angle),
                    strength.z * size * (float)Math.Sin(angle * 0.5));
                // Each step turns a fixed 180 degrees plus randomness, so the same arguments
                // always give the same shake, unlike DOTween, which picks random directions within
                // randomness.
                angle += Math.PI + randomness * Math.PI / 180.0;
            }
            offsets[steps] = Vector3.zero;
            return new Tweener(target, duration, () => start = target.position, p =>
            {
                float at = Mathf.Clamp01(p) * steps;
                int index = Math.Min((int)at, steps - 1);
                Vector3 value = start + Vector3.Lerp(offsets[index], offsets[index + 1], at - index);
                target.position = snapping ? Snap(value) : value;
            });
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = target.color.a, p =>
            {
                Color c = target.color;
                c.a = start + (endValue - start) * p;
                target.color = c;
            });
        }

        // Kills the running tweens made on this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        internal static Tweener VectorTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, bool snapping)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = getter(), p =>
            {
                Vector3 value = Vector3.LerpUnclamped(start, endValue, p);
                setter(snapping ? Snap(value) : value);
            });
        }

        // Tweens one axis (0 = x, 1 = y, 2 = z) and leaves the others as they are at each step.
        internal static Tweener AxisTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, int axis, float endValue, float duration, bool snapping)
        {
            float start = 0f;
            return new Tweener(target, duration, () => start = getter()[axis], p =>
            {
                float value = start + (endValue - start) * p;
                Vector3 current = getter();
                current[axis] = snapping ? (float)Math.Round(value) : value;
                setter(current);
            });
        }

        // Fast turns each axis the short way round; FastBeyond360 turns by the plain difference of the angles.
        private static Tweener RotationTween(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 start = Vector3.zero;
            Vector3 change = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                start = getter();
                change = endValue - start;
                // Any mode other than Fast, WorldAxisAdd and LocalAxisAdd included, turns by the
                // plain difference here, whereas DOTween adds endValue to the current rotation in
                // those modes.
                if (mode == RotateMode.Fast)
                {
                    change = new Vector3(ShortAngle(change.x), ShortAngle(change.y), ShortAngle(change.z));
                }
            }, p => setter(start + change * p));
        }

        private static float ShortAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        internal static Vector3 Snap(Vector3 value)
        {
            return new Vector3((float)Math.Round(value.x), (float)Math.Round(value.y), (float)Math.Round(value.z));
        }
    }
}
