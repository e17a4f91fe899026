// Replacement for the DOTween library (DG.Tweening): the shortcut tweens on engine components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static readonly Func<float, float, float, float> m_float = (a, b, e) => a + (b - a) * e;
        private static readonly Func<Vector2, Vector2, float, Vector2> m_vector2 = (a, b, e) => a + (b - a) * e;
        private static readonly Func<Vector3, Vector3, float, Vector3> m_vector3 = (a, b, e) => a + (b - a) * e;

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, m_vector3);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return Axis(t, () => t.localScale, v => t.localScale = v, 1, endValue, duration);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Make(t, () => t.position, v => t.position = v, endValue, duration, m_vector3);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, m_vector3);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return Axis(t, () => t.localPosition, v => t.localPosition = v, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return Axis(t, () => t.localPosition, v => t.localPosition = v, 1, endValue, duration);
        }

        /// <summary>Fast turns each axis the short way; FastBeyond360 turns the whole difference from the
        /// current local euler angles (so -720 from 0 is two turns).</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            Func<Vector3, Vector3, float, Vector3> lerp = m_vector3;
            if (mode == RotateMode.Fast)
            {
                lerp = (a, b, e) => a + new Vector3(ShortAngle(a.x, b.x), ShortAngle(a.y, b.y), ShortAngle(a.z, b.z)) * e;
            }
            return DOTween.Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, lerp);
        }

        /// <summary>Moves to endValue in numJumps hops of height jumpPower.</summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            // In this stub DOJump is one Tweener, unlike DOTween, where it returns a Sequence: the
            // eased progress e moves in a straight line toward endValue while a parabola adds
            // height on top; with numJumps 2 and e 0.25, hop is 0.5 and the lift is 4 × jumpPower
            // × 0.5 × 0.5, the full jumpPower, falling back to zero at e 0.5 and e 1.
            return DOTween.Make(t, () => t.position, v => t.position = v, endValue, duration, (a, b, e) =>
            {
                float hop = e * numJumps % 1f;
                return a + (b - a) * e + new Vector3(0f, 4f * jumpPower * hop * (1f - hop), 0f);
            });
        }

        /// <summary>Kills the tweens on this target, first sending them to their end when complete is true.</summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            // In this stub DOKill returns nothing, unlike DOTween, where it returns the number of
            // tweens it killed.
            TweenDriver.Kill(target, complete);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
        {
            return DOTween.Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, m_vector2);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
        {
            return Axis(t, () => t.anchoredPosition, v => t.anchoredPosition = v, 0, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
        {
            return Axis(t, () => t.anchoredPosition, v => t.anchoredPosition = v, 1, endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Alpha(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Tweens one axis of a vector value, leaving the others as they are at each step.</summary>
        private static Tweener Axis(Component target, Func<Vector3> getter, Action<Vector3> setter, int axis, float endValue, float duration)
        {
            return DOTween.Make(target, () => getter()[axis], a =>
            {
                Vector3 v = getter();
                v[axis] = a;
                setter(v);
            }, endValue, duration, m_float);
        }

        private static Tweener Alpha(Component target, Func<Color> getter, Action<Color> setter, float endValue, float duration)
        {
            return DOTween.Make(target, () => getter().a, a =>
            {
                Color c = getter();
                c.a = a;
                setter(c);
            }, endValue, duration, m_float);
        }

        private static float ShortAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }
    }
}
