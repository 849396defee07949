// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions and TweenExtensions (the package is not on this
// machine): the settings of a tween and the building of sequences.
using System;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            (t as Tweener)?.MakeSpeedBased();
            return t;
        }

        public static T OnUpdate<T>(this T t, Action action) where T : Tween { t.onUpdate = action; return t; }

        public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }

        // After everything already in the sequence.
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.lastStart = s.duration;
            s.Insert(s.duration, t, null);
            return s;
        }

        // At the same time as the tween appended or joined last.
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Insert(s.lastStart, t, null);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, Action callback)
        {
            s.Insert(s.duration, null, callback);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Tweens play by themselves from the frame after they are made; Play hands the tween back.
        public static T Play<T>(this T t) where T : Tween => t;
    }
}
