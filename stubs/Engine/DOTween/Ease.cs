// Stand-in for DOTween's DG.Tweening.Ease, PathType, PathMode and RotateMode (the package is not on this machine).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// These enums have fewer members than DOTween's Ease, which begins with Unset, so their
    /// integer values differ from DOTween's.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InCubic, OutCubic, InQuint, OutQuint, InCirc, OutCirc, InExpo, OutBack, InOutBack, OutElastic, Flash }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Full3D }

    public enum RotateMode { Fast }

    static class Easing
    {
        const float Back = 1.70158f;

        // Maps the time fraction t (0..1) to the value fraction; Flash goes straight (its flashes are not drawn).
        internal static float Evaluate(Ease ease, float t)
        {
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - MathF.Pow(1 - t, 3);
                case Ease.InQuint: return MathF.Pow(t, 5);
                case Ease.OutQuint: return 1 - MathF.Pow(1 - t, 5);
                case Ease.InCirc: return 1 - MathF.Sqrt(1 - t * t);
                case Ease.OutCirc: return MathF.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case Ease.OutBack: return 1 + (Back + 1) * MathF.Pow(t - 1, 3) + Back * (t - 1) * (t - 1);
                case Ease.InOutBack:
                    float b = Back * 1.525f, u = 2 * t;
                    return u < 1 ? u * u * ((b + 1) * u - b) / 2 : ((u - 2) * (u - 2) * ((b + 1) * (u - 2) + b) + 2) / 2;
                case Ease.OutElastic: return t <= 0 ? 0 : MathF.Pow(2, -10 * t) * MathF.Sin((10 * t - 0.75f) * 2 * MathF.PI / 3) + 1;
                default: return t;
            }
        }
    }
}
