// Stand-in for LTSeq (LeanTween library): a sequence that starts each appended step when the steps before it end.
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
}
