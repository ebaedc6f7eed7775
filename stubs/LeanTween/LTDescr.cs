// Stand-in for LTDescr (LeanTween library): one tween, configured through its chained set* calls.
// Loops: setLoopType(clamp) plays again from the start, setLoopPingPong(n) goes there and back n times
// (each way taking the tween's time); without a count (or with a count below 1) the loop never ends.
using System;
using UnityEngine;

public class LTDescr
{
    internal enum Kind
    {
        Move,
        MoveAnchored,
        Scale,
        ValueColor,
        DelayedCall
    }

    private readonly Kind _kind;
    private float _time;
    private float _delay;
    private float _passed;
    private bool _started;
    private LeanTweenType _ease = LeanTweenType.linear;
    private LeanTweenType _loopType = LeanTweenType.once;
    private int _loopCount = 1;
    private bool _backward;
    private int _legsLeft;
    private Action _onComplete;

    internal LTDescr(Kind kind, GameObject target, float time)
    {
        _kind = kind;
        _time = time;
        StandInTarget = target;
        StandInHasTarget = !ReferenceEquals(target, null);
    }

    internal GameObject StandInTarget { get; private set; }

    internal bool StandInHasTarget { get; private set; }

    internal bool StandInRemoved { get; set; }

    internal Vector3 StandInFrom { get; set; }

    internal Vector3 StandInTo { get; set; }

    internal Color StandInFromColor { get; set; }

    internal Color StandInToColor { get; set; }

    internal float StandInDelay
    {
        get { return _delay; }
    }

    internal float StandInDuration
    {
        get { return _time; }
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        _ease = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        _delay = delay;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        _onComplete = onComplete;
        return this;
    }

    /// <summary>LeanTweenType.clamp, pingPong or once choose the loop kind; easing values leave it as it is.</summary>
    public LTDescr setLoopType(LeanTweenType loopType)
    {
        if (loopType == LeanTweenType.clamp || loopType == LeanTweenType.pingPong || loopType == LeanTweenType.once)
        {
            _loopType = loopType;
            if (loopType != LeanTweenType.once && _loopCount == 1)
            {
                _loopCount = -1;
            }
        }
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        return setLoopPingPong(-1);
    }

    public LTDescr setLoopPingPong(int loops)
    {
        _loopType = LeanTweenType.pingPong;
        _loopCount = loops < 1 ? -1 : loops;
        return this;
    }

    /// <summary>Advances the tween by dt seconds; true when it has ended.</summary>
    internal bool StandInAdvance(float dt)
    {
        if (_delay > 0f)
        {
            _delay -= dt;
            if (_delay > 0f)
            {
                return false;
            }
            dt = -_delay;
            _delay = 0f;
        }
        if (!_started)
        {
            _started = true;
            _legsLeft = _loopType == LeanTweenType.once ? 1
                : _loopCount < 1 ? -1
                : _loopType == LeanTweenType.pingPong ? _loopCount * 2
                : _loopCount;
            CaptureFrom();
        }
        _passed += dt;
        while (true)
        {
            if (_time > 0f && _passed < _time)
            {
                Apply(_passed / _time);
                return false;
            }
            Apply(1f);
            if (_legsLeft > 0)
            {
                _legsLeft--;
                if (_legsLeft == 0)
                {
                    return true;
                }
            }
            _passed = _time > 0f ? _passed - _time : 0f;
            if (_loopType == LeanTweenType.pingPong)
            {
                _backward = !_backward;
            }
            if (_time <= 0f)
            {
                return false;
            }
        }
    }

    internal void StandInComplete()
    {
        if (_onComplete != null)
        {
            _onComplete();
        }
    }

    private void CaptureFrom()
    {
        if (!StandInHasTarget || StandInTarget == null)
        {
            return;
        }
        Transform transform = StandInTarget.transform;
        switch (_kind)
        {
            case Kind.Move:
                StandInFrom = transform.position;
                break;
            case Kind.MoveAnchored:
                RectTransform rect = transform as RectTransform;
                if (rect != null)
                {
                    Vector2 anchored = rect.anchoredPosition;
                    StandInFrom = new Vector3(anchored.x, anchored.y, 0f);
                }
                break;
            case Kind.Scale:
                StandInFrom = transform.localScale;
                break;
        }
    }

    private void Apply(float ratio)
    {
        float progress = _backward ? 1f - ratio : ratio;
        float eased = progress >= 1f ? 1f : progress <= 0f ? 0f : LeanTweenEase.Evaluate(_ease, progress);
        if (_kind == Kind.DelayedCall)
        {
            return;
        }
        if (_kind == Kind.ValueColor)
        {
            Color from = StandInFromColor;
            Color to = StandInToColor;
            Color color = new Color(
                from.r + (to.r - from.r) * eased,
                from.g + (to.g - from.g) * eased,
                from.b + (to.b - from.b) * eased,
                from.a + (to.a - from.a) * eased);
            if (StandInHasTarget && StandInTarget != null)
            {
                SpriteRenderer renderer = StandInTarget.GetComponent<SpriteRenderer>();
                if (renderer != null)
                {
                    renderer.color = color;
                }
            }
            return;
        }
        Vector3 a = StandInFrom;
        Vector3 b = StandInTo;
        Vector3 value = new Vector3(a.x + (b.x - a.x) * eased, a.y + (b.y - a.y) * eased, a.z + (b.z - a.z) * eased);
        if (!StandInHasTarget || StandInTarget == null)
        {
            return;
        }
        Transform transform = StandInTarget.transform;
        switch (_kind)
        {
            case Kind.Move:
                transform.position = value;
                break;
            case Kind.MoveAnchored:
                RectTransform rect = transform as RectTransform;
                if (rect != null)
                {
                    // Only x and y are written, so the z passed to LeanTween.move for a
                    // RectTransform is ignored here, unlike LeanTween, whose canvas move sets
                    // anchoredPosition3D.
                    rect.anchoredPosition = new Vector2(value.x, value.y);
                }
                break;
            case Kind.Scale:
                transform.localScale = value;
                break;
        }
    }
}
