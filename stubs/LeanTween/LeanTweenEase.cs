// Stand-in helper for LeanTween's easing (LeanTween library): maps a linear progress t in [0, 1] to the
// eased progress for each LeanTweenType (written from the curves' usual definitions).
using System;

internal static class LeanTweenEase
{
    private const float Overshoot = 1.70158f;

    internal static float Evaluate(LeanTweenType ease, float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad:
                return In(t, 2);
            case LeanTweenType.easeOutQuad:
                return Out(t, 2);
            case LeanTweenType.easeInOutQuad:
                return InOut(t, 2);
            case LeanTweenType.easeInCubic:
                return In(t, 3);
            case LeanTweenType.easeOutCubic:
                return Out(t, 3);
            case LeanTweenType.easeInOutCubic:
                return InOut(t, 3);
            case LeanTweenType.easeInQuart:
                return In(t, 4);
            case LeanTweenType.easeOutQuart:
                return Out(t, 4);
            case LeanTweenType.easeInOutQuart:
                return InOut(t, 4);
            case LeanTweenType.easeInQuint:
                return In(t, 5);
            case LeanTweenType.easeOutQuint:
                return Out(t, 5);
            case LeanTweenType.easeInOutQuint:
                return InOut(t, 5);
            case LeanTweenType.easeInSine:
                return 1f - (float)Math.Cos(t * Math.PI / 2);
            case LeanTweenType.easeOutSine:
                return (float)Math.Sin(t * Math.PI / 2);
            case LeanTweenType.easeInOutSine:
                return 0.5f - 0.5f * (float)Math.Cos(t * Math.PI);
            case LeanTweenType.easeInExpo:
                return (float)Math.Pow(2, 10 * (t - 1));
            case LeanTweenType.easeOutExpo:
                return 1f - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInOutExpo:
                return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, 10 - 20 * t);
            case LeanTweenType.easeInCirc:
                return 1f - (float)Math.Sqrt(1 - t * t);
            case LeanTweenType.easeOutCirc:
                return (float)Math.Sqrt(1 - (1 - t) * (1 - t));
            case LeanTweenType.easeInOutCirc:
                return t < 0.5f
                    ? 0.5f * (1f - (float)Math.Sqrt(1 - 4 * t * t))
                    : 0.5f * (1f + (float)Math.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)));
            case LeanTweenType.easeInBounce:
                return 1f - Bounce(1f - t);
            case LeanTweenType.easeOutBounce:
                return Bounce(t);
            case LeanTweenType.easeInOutBounce:
                return t < 0.5f ? 0.5f * (1f - Bounce(1f - 2 * t)) : 0.5f + 0.5f * Bounce(2 * t - 1);
            case LeanTweenType.easeInBack:
                return t * t * ((Overshoot + 1) * t - Overshoot);
            case LeanTweenType.easeOutBack:
                return 1f - Evaluate(LeanTweenType.easeInBack, 1f - t);
            case LeanTweenType.easeInOutBack:
                return t < 0.5f
                    ? 0.5f * Evaluate(LeanTweenType.easeInBack, 2 * t)
                    : 0.5f + 0.5f * Evaluate(LeanTweenType.easeOutBack, 2 * t - 1);
            case LeanTweenType.easeInElastic:
                return 1f - Elastic(1f - t);
            case LeanTweenType.easeOutElastic:
                return Elastic(t);
            case LeanTweenType.easeInOutElastic:
                return t < 0.5f ? 0.5f * (1f - Elastic(1f - 2 * t)) : 0.5f + 0.5f * Elastic(2 * t - 1);
            case LeanTweenType.easeSpring:
                // A damped spring: overshoots the target and settles on it.
                return 1f - (float)(Math.Exp(-6 * t) * Math.Cos(3 * Math.PI * t)) * (1f - t);
            // LeanTween plays easeShake and punch along fixed keyframe AnimationCurves; here both
            // share the damped sine below, which starts and ends at 0 and crosses 0 at every sixth
            // of the way.
            case LeanTweenType.easeShake:
            case LeanTweenType.punch:
                // Out and back to the start, shaking less each time.
                return (float)(Math.Sin(t * Math.PI * 6) * (1 - t));
            default:
                return t;
        }
    }

    private static float In(float t, int power)
    {
        return (float)Math.Pow(t, power);
    }

    private static float Out(float t, int power)
    {
        return 1f - (float)Math.Pow(1 - t, power);
    }

    private static float InOut(float t, int power)
    {
        return t < 0.5f ? 0.5f * In(2 * t, power) : 0.5f + 0.5f * Out(2 * t - 1, power);
    }

    private static float Bounce(float t)
    {
        // Four parabolic hops of shrinking height that end on 1.
        const float k = 7.5625f;
        if (t < 1f / 2.75f)
        {
            return k * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return k * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return k * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    private static float Elastic(float t)
    {
        return (float)(1 - Math.Pow(2, -10 * t) * Math.Cos(t * Math.PI * 6.5));
    }
}
