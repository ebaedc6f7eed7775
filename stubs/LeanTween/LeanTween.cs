// Stand-in for LeanTween (LeanTween library): tweens that run over the stand-in's frames.
// Every frame (after the scripts' Update, through Engine.AfterUpdate) each tween advances by
// Time.deltaTime, sets its target's value and, when
// it ends, runs its completion callback. A tween whose target object was destroyed stops silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

public static class LeanTween
{
    private static readonly List<LTDescr> Tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.AfterUpdate += Update;
        Engine.Resetting += () => Tweens.Clear();
    }

    public static void init()
    {
    }

    /// <summary>Moves the object's world position.</summary>
    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Move, gameObject, time) { StandInTo = to });
    }

    /// <summary>Moves the RectTransform's anchored position.</summary>
    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.MoveAnchored, rectTransform.gameObject, time) { StandInTo = to });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, gameObject, time) { StandInTo = to });
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(new LTDescr(LTDescr.Kind.Scale, rectTransform.gameObject, time) { StandInTo = to });
    }

    /// <summary>A colour from `from` to `to` that colours the object's SpriteRenderer.</summary>
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr tween = new LTDescr(LTDescr.Kind.ValueColor, gameObject, time);
        tween.StandInFromColor = from;
        tween.StandInToColor = to;
        return Add(tween);
    }

    /// <summary>Calls the action after `delayTime` seconds.</summary>
    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(new LTDescr(LTDescr.Kind.DelayedCall, null, delayTime)).setOnComplete(callback);
    }

    public static LTSeq sequence()
    {
        return new LTSeq();
    }

    /// <summary>Stops every tween on the object without running its callbacks.</summary>
    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr tween in Tweens.ToArray())
        {
            if (tween.StandInHasTarget && ReferenceEquals(tween.StandInTarget, gameObject))
            {
                Remove(tween);
            }
        }
    }

    public static void cancel(RectTransform rectTransform)
    {
        if (!ReferenceEquals(rectTransform, null))
        {
            cancel(rectTransform.gameObject);
        }
    }

    private static LTDescr Add(LTDescr tween)
    {
        Tweens.Add(tween);
        return tween;
    }

    private static void Remove(LTDescr tween)
    {
        tween.StandInRemoved = true;
        Tweens.Remove(tween);
    }

    private static void Update()
    {
        foreach (LTDescr tween in Tweens.ToArray())
        {
            if (tween.StandInRemoved)
            {
                continue;
            }
            if (tween.StandInHasTarget && tween.StandInTarget == null)
            {
                Remove(tween);
                continue;
            }
            float dt = Time.deltaTime;
            if (tween.StandInAdvance(dt))
            {
                Remove(tween);
                tween.StandInComplete();
            }
        }
    }
}
