// Stand-in for DOTween's DG.Tweening.DOTween (the package is not on this machine): makes sequences and generic
// tweens, and plays every live tween on the engine stand-in's simulated time, one step each Player.Tick.
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> live = new List<Tween>();

        static DOTween()
        {
            Player.Tick += Update;
        }

        internal static void Add(Tween tween)
        {
            tween.stamp = Time.time;
            live.Add(tween);
        }

        // Each live tween moves on by the time since it was made or last moved. One made before the clock went back
        // (the player was reset) goes with the objects of before.
        static void Update()
        {
            float now = Time.time;
            foreach (var t in live.ToArray())
            {
                if (t.inSequence || t.done || t.TargetGone || t.stamp > now)
                {
                    live.Remove(t);
                    continue;
                }
                t.elapsed += now - t.stamp;
                t.stamp = now;
                try
                {
                    if (t.Goto(t.elapsed)) live.Remove(t);
                }
                catch (Exception e)
                {
                    // A value that can't be read or set any more ends its tween.
                    Debug.LogException(e);
                    live.Remove(t);
                }
            }
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, tw =>
            {
                float s = getter(), e = tw.relative ? s + endValue : endValue;
                return f => setter(s + (e - s) * f);
            }, () => Math.Abs(endValue - getter()));
        }

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return new Tweener(null, duration, tw =>
            {
                Color s = getter();
                return f => setter(Tweens.Lerp(s, endValue, f));
            });
        }
    }
}
