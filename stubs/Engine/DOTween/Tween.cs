// Stand-in for DOTween's DG.Tweening.Tween, Tweener and Sequence (the package is not on this machine).
// A tween plays on its own from the player's first tween step after it is made (Play only hands it back),
// unless it is put into a Sequence, which then drives it on the Sequence's own time line.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float delay, duration, elapsed, stamp;
        internal bool relative, speedBased, inSequence, started, done;
        internal Ease ease;
        internal Action onUpdate, onComplete;
        internal UnityEngine.Object target;

        // The target was given and has been destroyed since.
        internal bool TargetGone => !ReferenceEquals(target, null) && target == null;

        internal float Length => delay + duration;

        // Brings the tween to time t (counted from its placement, delay included); true once complete.
        internal bool Goto(float t)
        {
            if (done) return true;
            if (t < delay) return false;
            if (!started)
            {
                started = true;
                Begin();
            }
            float local = t - delay;
            bool complete = local >= duration;
            Apply(complete || duration <= 0 ? 1f : Easing.Evaluate(ease, local / duration));
            Call(onUpdate);
            if (complete)
            {
                done = true;
                Call(onComplete);
            }
            return complete;
        }

        internal abstract void Begin();
        internal abstract void Apply(float eased);

        // An error inside a callback is reported as a warning and the tween goes on.
        internal static void Call(Action action)
        {
            if (action == null) return;
            try { action(); }
            catch (Exception e) { UnityEngine.Debug.LogWarning("Error inside a tween callback: " + e); }
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Tweener, Action<float>> startup;
        readonly Func<float> distance;
        Action<float> apply;

        // startup reads the start value and returns the setter for an eased fraction; distance measures how far the
        // value has to go (for SetSpeedBased), or is null.
        internal Tweener(UnityEngine.Object target, float duration, Func<Tweener, Action<float>> startup, Func<float> distance = null)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.distance = distance;
            ease = Ease.OutQuad;
            DOTween.Add(this);
        }

        // Speed based: the duration given is a speed in units a second; the time is worked out from where the value
        // stands when SetSpeedBased is called.
        internal void MakeSpeedBased()
        {
            if (speedBased || distance == null) return;
            speedBased = true;
            duration = duration <= 0 ? 0 : distance() / duration;
        }

        internal override void Begin() => apply = startup(this);

        internal override void Apply(float eased)
        {
            if (!TargetGone) apply(eased);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, Action call)> items = new List<(float, Tween, Action)>();
        readonly HashSet<int> fired = new HashSet<int>();

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        internal void Insert(float at, Tween tween, Action call)
        {
            if (tween != null) tween.inSequence = true;
            items.Add((at, tween, call));
            duration = Math.Max(duration, at + (tween?.Length ?? 0));
        }

        // Where the last appended or joined tween starts: Join puts the next one there.
        internal float lastStart;

        internal override void Begin() { }

        // Items run in the order they were added; a nested tween whose target is gone is skipped.
        internal override void Apply(float eased)
        {
            float pos = eased * duration;
            for (int i = 0; i < items.Count; i++)
            {
                var (at, tween, call) = items[i];
                if (pos < at) continue;
                if (tween != null)
                {
                    if (tween.TargetGone) tween.done = true;
                    else tween.Goto(pos - at);
                }
                else if (fired.Add(i)) Call(call);
            }
        }
    }
}
