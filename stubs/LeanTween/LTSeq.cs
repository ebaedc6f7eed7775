// Stand-in for LTSeq (LeanTween library): a sequence that starts each appended step when the steps before it end.
using System;

public class LTSeq
{
    private float _totalTime;

    /// <summary>Starts the tween after everything appended so far.</summary>
    public LTSeq append(LTDescr tween)
    {
        tween.setDelay(_totalTime + tween.StandInDelay);
        _totalTime = tween.StandInDelay + tween.StandInDuration;
        return this;
    }

    /// <summary>Waits the given seconds before the next step.</summary>
    public LTSeq append(float delay)
    {
        _totalTime += delay;
        return this;
    }

    /// <summary>Calls the action when the steps appended so far have ended.</summary>
    public LTSeq append(Action callback)
    {
        LeanTween.delayedCall(_totalTime, callback);
        return this;
    }
}
