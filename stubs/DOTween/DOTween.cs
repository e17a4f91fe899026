// Replacement for the DOTween library (DG.Tweening): entry points, eases and the frame driver.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only these eleven eases, unlike DOTween, which also has others such as
    /// InOutQuad, the elastic and the bounce eases.
    /// </summary>
    public enum Ease
    {
        Linear, InSine, InOutSine, InQuad, OutQuad, OutCubic,
        InCirc, OutCirc, InOutCirc, InBack, OutBack
    }

    /// <summary>
    /// Only Restart and Yoyo exist in this stub, unlike DOTween, which also has Incremental.
    /// </summary>
    public enum LoopType
    {
        Restart, Yoyo
    }

    /// <summary>
    /// Only Fast and FastBeyond360 exist in this stub, unlike DOTween, which also has WorldAxisAdd
    /// and LocalAxisAdd.
    /// </summary>
    public enum RotateMode
    {
        Fast, FastBeyond360
    }

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The editor-configured tween component; the game only finds and destroys it.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
    }

    public static class DOTween
    {
        private const float Overshoot = 1.70158f;

        /// <summary>Tweens a float from startValue to endValue through setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Make(null, () => startValue, x => setter(x), endValue, duration, (a, b, e) => a + (b - a) * e);
        }

        public static Sequence Sequence()
        {
            return TweenDriver.Add(new Sequence());
        }

        internal static Tweener Make<T>(Object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            return TweenDriver.Add(new TweenerCore<T>(target, getter, setter, endValue, duration, lerp));
        }

        /// <summary>The eased progress for a linear progress p in 0..1.</summary>
        internal static float Evaluate(Ease ease, float p)
        {
            const float halfPi = (float)(Math.PI / 2);
            float q = 1f - p;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1f - (float)Math.Cos(p * halfPi);
                case Ease.InOutSine: return (1f - (float)Math.Cos(p * Math.PI)) / 2f;
                case Ease.InQuad: return p * p;
                case Ease.OutCubic: return 1f - q * q * q;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - p * p);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - q * q);
                case Ease.InOutCirc:
                    return p < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * p * p)) / 2f
                        : (1f + (float)Math.Sqrt(1f - 4f * q * q)) / 2f;
                case Ease.InBack: return p * p * ((Overshoot + 1f) * p - Overshoot);
                case Ease.OutBack: return 1f - q * q * ((Overshoot + 1f) * q - Overshoot);
                case Ease.OutQuad:
                default: return 1f - q * q;
            }
        }
    }

    /// <summary>Moves every live tween on by the scaled frame time, on a hidden object kept across scenes.</summary>
    internal sealed class TweenDriver : MonoBehaviour
    {
        private static TweenDriver m_driver;
        private readonly List<Tween> m_tweens = new List<Tween>();

        internal static TweenDriver Instance
        {
            get
            {
                // EngineLoop.Reset destroys the driver too; a new one starts with no tweens.
                if (!m_driver)
                {
                    GameObject go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    m_driver = go.AddComponent<TweenDriver>();
                }
                return m_driver;
            }
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            Instance.m_tweens.Add(tween);
            return tween;
        }

        internal static void Kill(Object target, bool complete)
        {
            foreach (Tween t in Instance.m_tweens.ToArray())
            {
                if (!t.m_nested && ReferenceEquals(t.m_target, target))
                {
                    t.Kill(complete);
                }
            }
        }

        internal static IEnumerator WaitFor(Tween t)
        {
            while (t.m_active)
            {
                yield return null;
            }
        }

        private void Update()
        {
            // Every tween here runs on scaled frame time, unlike DOTween, where SetUpdate can put
            // a tween on unscaled time.
            float dt = Time.deltaTime;
            foreach (Tween t in m_tweens.ToArray())
            {
                if (t.m_active && !t.m_nested)
                {
                    t.Advance(dt);
                }
            }
            m_tweens.RemoveAll(t => !t.m_active || t.m_nested);
        }
    }
}
