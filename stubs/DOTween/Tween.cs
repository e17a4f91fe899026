// Replacement for the DOTween library (DG.Tweening): tweens, sequences and their chained settings.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>A running animation: starts on the next update after its delay, then is gone once it ends.</summary>
    public abstract class Tween
    {
        /// <summary>A tenth of a millisecond absorbs the rounding of summed frame times, so a tween of 0.75 s
        /// ends on the 45th frame of 1/60 s.</summary>
        internal const float Epsilon = 0.0001f;

        internal Object m_target;
        internal float m_delay;
        internal float m_duration;
        internal float m_time;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal Ease m_ease = Ease.OutQuad;
        internal Action m_onComplete;
        internal Action m_onUpdate;
        internal bool m_started;
        internal bool m_active = true;
        internal bool m_completed;
        internal bool m_nested;

        /// <summary>Reads the start value when the tween begins.</summary>
        internal virtual void Startup()
        {
        }

        /// <summary>Plays the tween at elapsed seconds after its delay (dt of them in this step); returns the time
        /// left over once it has reached its end, else -1.</summary>
        internal abstract float Run(float elapsed, float dt);

        /// <summary>Jumps to the end.</summary>
        internal abstract void Finish();

        /// <summary>Moves the tween on by dt seconds; returns the time left over once it has ended.</summary>
        internal float Advance(float dt)
        {
            // Like Unity's `target == null`: a destroyed target stops the tween silently.
            if (!ReferenceEquals(m_target, null) && !m_target)
            {
                m_active = false;
                return 0f;
            }
            m_time += dt;
            float elapsed = m_time - m_delay;
            if (elapsed < -Epsilon)
            {
                return -1f;
            }
            elapsed = Math.Max(elapsed, 0f);
            if (!m_started)
            {
                m_started = true;
                Startup();
            }
            float left = Run(elapsed, Math.Min(dt, elapsed));
            if (!m_active)
            {
                return 0f;
            }
            m_onUpdate?.Invoke();
            if (left < 0f)
            {
                return -1f;
            }
            m_active = false;
            m_completed = true;
            m_onComplete?.Invoke();
            return left;
        }

        internal void Kill(bool complete)
        {
            if (!m_active)
            {
                return;
            }
            m_active = false;
            if (complete)
            {
                if (!m_started)
                {
                    m_started = true;
                    Startup();
                }
                Finish();
                m_completed = true;
                m_onComplete?.Invoke();
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal override float Run(float elapsed, float dt)
        {
            bool yoyo = m_loopType == LoopType.Yoyo;
            if (m_loops > 0 && elapsed >= m_duration * m_loops - Epsilon)
            {
                Apply(yoyo && m_loops % 2 == 0 ? 0f : 1f);
                return Math.Max(elapsed - m_duration * m_loops, 0f);
            }
            int loop = (int)(elapsed / m_duration);
            float p = elapsed / m_duration - loop;
            Apply(DOTween.Evaluate(m_ease, yoyo && loop % 2 == 1 ? 1f - p : p));
            return -1f;
        }

        internal override void Finish()
        {
            Apply(m_loopType == LoopType.Yoyo && m_loops % 2 == 0 ? 0f : 1f);
        }

        /// <summary>Sets the value at eased progress e (0 is the start value, 1 the end value, exactly).</summary>
        internal abstract void Apply(float e);
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly Func<T> m_getter;
        private readonly Action<T> m_setter;
        private readonly Func<T, T, float, T> m_lerp;
        private readonly T m_end;
        private T m_start;

        internal TweenerCore(Object target, Func<T> getter, Action<T> setter, T end, float duration,
            Func<T, T, float, T> lerp)
        {
            m_target = target;
            m_getter = getter;
            m_setter = setter;
            m_end = end;
            m_duration = duration;
            m_lerp = lerp;
        }

        internal override void Startup()
        {
            m_start = m_getter();
        }

        internal override void Apply(float e)
        {
            m_setter(e == 1f ? m_end : e == 0f ? m_start : m_lerp(m_start, m_end, e));
        }
    }

    /// <summary>Plays its appended tweens one after another.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> m_tweens = new List<Tween>();
        private int m_index;

        public Sequence Append(Tween t)
        {
            t.m_nested = true;
            m_tweens.Add(t);
            return this;
        }

        internal override float Run(float elapsed, float dt)
        {
            for (; m_index < m_tweens.Count; m_index++)
            {
                Tween t = m_tweens[m_index];
                dt = t.Advance(dt);
                if (t.m_active)
                {
                    return -1f;
                }
                if (!t.m_completed)
                {
                    m_active = false;
                    return -1f;
                }
            }
            return dt;
        }

        internal override void Finish()
        {
            for (; m_index < m_tweens.Count; m_index++)
            {
                m_tweens[m_index].Kill(true);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = delay;
            return t;
        }

        /// <summary>Plays the tween loops times (-1: without end).</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.m_loops = loops == 0 ? 1 : loops;
            t.m_loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.m_onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, Action action) where T : Tween
        {
            t.m_onUpdate = action;
            return t;
        }

        /// <summary>Tweens play by themselves; this only returns the tween.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>Waits in a coroutine until the tween completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return TweenDriver.Instance.StartCoroutine(TweenDriver.WaitFor(t));
        }
    }
}
