// Stand-in for DOTween (DG.Tweening): DOMove and DOJump on a Transform, moved frame by frame through
// Engine.Tickers, with SetEase shaping the progress; all tweens go on Engine.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only OutQuad and InCubic exist here, and Evaluate treats anything but InCubic as OutQuad;
    /// DOTween's Ease has many more curves.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        InCubic
    }

    public abstract class Tween
    {
        internal readonly Transform target;
        internal readonly float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;   // DOTween's default ease

        internal Tween(Transform target, float duration)
        {
            this.target = target;
            this.duration = duration;
        }

        // Sets the target for eased progress p (0..1).
        internal abstract void Apply(float p);
    }

    public class Tweener : Tween
    {
        readonly Vector3 m_from, m_to;

        internal Tweener(Transform target, Vector3 to, float duration) : base(target, duration)
        {
            // The start position is read when the tween is created, whereas DOTween reads it when
            // the tween starts playing, so a move made in between is not picked up here.
            m_from = target.position;
            m_to = to;
        }

        internal override void Apply(float p)
        {
            target.position = m_from + (m_to - m_from) * p;
        }
    }

    // DOJump's tween: straight from start to end, plus numJumps arcs of height jumpPower on y.
    public class Sequence : Tween
    {
        readonly Vector3 m_from, m_to;
        readonly float m_power;
        readonly int m_jumps;

        internal Sequence(Transform target, Vector3 to, float power, int jumps, float duration) : base(target, duration)
        {
            m_from = target.position;
            m_to = to;
            m_power = power;
            m_jumps = Math.Max(1, jumps);
        }

        internal override void Apply(float p)
        {
            float u = p * m_jumps;
            u -= (float)Math.Floor(u);
            float hop = 4f * u * (1f - u);   // 0 -> 1 -> 0 across each jump
            target.position = m_from + (m_to - m_from) * p + new Vector3(0f, m_power * hop, 0f);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Tickers += Tick;
            Engine.Resetting += () => s_tweens.Clear();
        }

        internal static T Add<T>(T t) where T : Tween
        {
            s_tweens.Add(t);
            return t;
        }

        // Tweens run in creation order; one whose target is gone is dropped.
        static void Tick(float deltaTime)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.target == null)
                {
                    s_tweens.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                float x = t.duration <= 0f ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                t.Apply(Evaluate(t.ease, x));
                if (x >= 1f)
                {
                    s_tweens.Remove(t);
                }
            }
        }

        static float Evaluate(Ease ease, float x)
        {
            return ease == Ease.InCubic ? x * x * x : 1f - (1f - x) * (1f - x);   // else OutQuad
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, endValue, duration));
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return DOTween.Add(new Sequence(target, endValue, jumpPower, numJumps, duration));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
