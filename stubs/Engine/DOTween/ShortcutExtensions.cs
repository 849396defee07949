// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (the package is not on this machine): the shortcut tweens
// on Transform, RectTransform, Graphic and SpriteRenderer that the scripts call. Each reads its start value when
// it starts and sets the real value every frame. DG.Tweening.Plugins holds how the values move.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Plugins
{
    // How each kind of value moves: straight lines between values, colours, and paths.
    static class Tweens
    {
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float f) => new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);

        internal static Color Lerp(Color a, Color b, float f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f);

        static float Distance(Vector3 a, Vector3 b) => (b - a).magnitude;

        // A tween of a Vector3 value (relative: the end is added to the start).
        internal static Tweener Vector(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                Vector3 s = get(), e = tw.relative ? s + end : end;
                return f => set(Lerp(s, e, f));
            }, () => Distance(get(), end));
        }

        // A tween of one number inside a value (an axis of a position).
        internal static Tweener Axis(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                float s = get(), e = tw.relative ? s + end : end;
                return f => set(s + (e - s) * f);
            }, () => Math.Abs(end - get()));
        }

        internal static Tweener Colour(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                Color s = get();
                return f => set(Lerp(s, end, f));
            });
        }

        internal static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float end, float duration)
        {
            return new Tweener(target, duration, tw =>
            {
                float s = get().a;
                return f =>
                {
                    Color c = get();
                    set(new Color(c.r, c.g, c.b, s + (end - s) * f));
                };
            });
        }

        // A shake or punch of the local position: offset(fraction) is added to the start, and is zero at the end.
        internal static Tweener Wobble(Transform target, float duration, Func<float, Vector3> offset)
        {
            return new Tweener(target, duration, tw =>
            {
                Vector3 s = target.localPosition;
                return f => target.localPosition = f >= 1 ? s : s + offset(f);
            });
        }

        // The points of the path from start through the waypoints: straight lines, or a Catmull-Rom curve sampled
        // resolution times a segment.
        internal static List<Vector3> Polyline(Vector3 start, Vector3[] points, PathType type, int resolution)
        {
            var p = new List<Vector3> { start };
            p.AddRange(points);
            if (type == PathType.Linear || p.Count < 2) return p;
            var line = new List<Vector3> { start };
            for (int i = 0; i < p.Count - 1; i++)
            {
                Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Count - 1)];
                for (int k = 1; k <= Math.Max(resolution, 1); k++)
                {
                    float t = (float)k / Math.Max(resolution, 1), t2 = t * t, t3 = t2 * t;
                    line.Add((p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f);
                }
            }
            return line;
        }

        internal static float Length(List<Vector3> line)
        {
            float len = 0;
            for (int i = 1; i < line.Count; i++) len += Distance(line[i - 1], line[i]);
            return len;
        }

        // The point at fraction f of the line's length.
        internal static Vector3 Along(List<Vector3> line, float length, float f)
        {
            float want = length * f;
            for (int i = 1; i < line.Count; i++)
            {
                float seg = Distance(line[i - 1], line[i]);
                if (want <= seg && seg > 0) return Lerp(line[i - 1], line[i], want / seg);
                want -= seg;
            }
            return line[line.Count - 1];
        }

        /// <summary>
        /// A fixed seed gives every run the same shake directions in this stub, unlike DOTween,
        /// which draws them from Unity's random numbers.
        /// </summary>
        internal static readonly System.Random Noise = new System.Random(1);
    }
}

namespace DG.Tweening
{
    using DG.Tweening.Plugins;

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument of each shortcut here is ignored, so values move smoothly, unlike
        /// DOTween, which rounds the tweened values to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Tweens.Vector(t, () => t.position, v => t.position = v, endValue, duration);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Tweens.Axis(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Tweens.Axis(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
            => Tweens.Vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
            => Tweens.Axis(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
            => Tweens.Axis(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => Tweens.Vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        // Fast: each angle turns the short way round; relative: the angles are added as they are (360 is a full turn).
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is not read, so FastBeyond360 also turns the short way round here,
            // unlike DOTween, where that mode can turn past 360 degrees.
            return new Tweener(t, duration, tw =>
            {
                Vector3 s = t.eulerAngles;
                Vector3 d = tw.relative ? endValue
                    : new Vector3(Turn(s.x, endValue.x), Turn(s.y, endValue.y), Turn(s.z, endValue.z));
                return f => t.eulerAngles = s + d * f;
            });
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>
        /// The pathMode argument is not read in this stub, unlike DOTween, which uses it to orient
        /// the target along the path when it is set to look ahead.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            return new Tweener(t, duration, tw =>
            {
                var line = Tweens.Polyline(t.position, path, pathType, resolution);
                float len = Tweens.Length(line);
                return f => t.position = Tweens.Along(line, len, f);
            }, () => Tweens.Length(Tweens.Polyline(t.position, path, pathType, resolution)));
        }

        // Shakes the local position vibrato times a second in random directions within strength, smaller and
        // smaller with fadeOut, and ends where it started (randomness and snapping are not used).
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            int shakes = Math.Max(1, (int)(vibrato * duration));
            var dirs = new Vector3[shakes];
            for (int i = 0; i < shakes; i++)
                dirs[i] = new Vector3((float)(Tweens.Noise.NextDouble() * 2 - 1) * strength.x, (float)(Tweens.Noise.NextDouble() * 2 - 1) * strength.y, (float)(Tweens.Noise.NextDouble() * 2 - 1) * strength.z);
            return Tweens.Wobble(t, duration, f => dirs[Math.Min((int)(f * shakes), shakes - 1)] * (fadeOut ? 1 - f : 1));
        }

        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => t.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);

        // Swings the local position towards punch and back vibrato times, dying away, and ends where it started.
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
            => Tweens.Wobble(t, duration, f => punch * (MathF.Sin(f * MathF.PI * vibrato) * (1 - f)));

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
            => Tweens.Vector(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
            => Tweens.Axis(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
            => Tweens.Axis(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
            => Tweens.Colour(g, () => g.color, c => g.color = c, endValue, duration);

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => Tweens.Fade(g, () => g.color, c => g.color = c, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
            => Tweens.Colour(r, () => r.color, c => r.color = c, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
            => Tweens.Fade(r, () => r.color, c => r.color = c, endValue, duration);
    }
}
