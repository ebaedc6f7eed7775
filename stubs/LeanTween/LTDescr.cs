// Stand-in for LTDescr (LeanTween library): one tween, configured through its chained set* calls.
// Loops: setLoopClamp(n) plays n times from the start, setLoopPingPong(n) goes there and back n times
// (each way taking the tween's time); without a count (or with a count below 1) the loop never ends.
using System;
using UnityEngine;

public class LTDescr
{
    internal enum Kind
    {
        Move,
        MoveLocal,
        MoveAnchored,
        Scale,
        ValueFloat,
        ValueColor,
        DelayedCall
    }

    private static int _nextId;

    private readonly Kind _kind;
    private readonly int _uniqueId;
    private float _time;
    private float _delay;
    private float _passed;
    private bool _started;
    private bool _fromSet;
    private LeanTweenType _ease = LeanTweenType.linear;
    private LeanTweenType _loopType = LeanTweenType.once;
    private int _loopCount = 1;
    private bool _backward;
    private int _legsLeft;
    private Action _onComplete;
    private Action<object> _onCompleteParam;
    private object _onCompleteParamValue;
    private Action _onStart;
    private Action<float> _onUpdateFloat;
    private Action<Color> _onUpdateColor;

    internal LTDescr(Kind kind, GameObject target, float time)
    {
        _kind = kind;
        _uniqueId = ++_nextId;
        _time = time;
        StandInTarget = target;
        StandInHasTarget = !ReferenceEquals(target, null);
    }

    public int uniqueId
    {
        get { return _uniqueId; }
    }

    public int id
    {
        get { return _uniqueId; }
    }

    internal GameObject StandInTarget { get; private set; }

    internal bool StandInHasTarget { get; private set; }

    internal bool StandInRemoved { get; set; }

    internal bool StandInIgnoreTimeScale { get; private set; }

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

    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam)
    {
        _onCompleteParam = onComplete;
        _onCompleteParamValue = onCompleteParam;
        return this;
    }

    public LTDescr setOnStart(Action onStart)
    {
        _onStart = onStart;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        _onUpdateFloat = onUpdate;
        return this;
    }

    public LTDescr setOnUpdate(Action<Color> onUpdate)
    {
        _onUpdateColor = onUpdate;
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool useUnscaledTime)
    {
        StandInIgnoreTimeScale = useUnscaledTime;
        return this;
    }

    /// <summary>Starts the move/scale from this value instead of the target's current one.</summary>
    public LTDescr setFrom(Vector3 from)
    {
        StandInFrom = from;
        _fromSet = true;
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

    public LTDescr setLoopCount(int loopCount)
    {
        _loopCount = loopCount;
        if (_loopType == LeanTweenType.once && loopCount != 1)
        {
            _loopType = LeanTweenType.clamp;
        }
        return this;
    }

    public LTDescr setLoopClamp()
    {
        return setLoopClamp(-1);
    }

    public LTDescr setLoopClamp(int loops)
    {
        _loopType = LeanTweenType.clamp;
        _loopCount = loops < 1 ? -1 : loops;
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
            if (_onStart != null)
            {
                _onStart();
            }
            if (StandInRemoved)
            {
                return false;
            }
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
        if (_onCompleteParam != null)
        {
            _onCompleteParam(_onCompleteParamValue);
        }
    }

    private void CaptureFrom()
    {
        if (_fromSet || !StandInHasTarget || StandInTarget == null)
        {
            return;
        }
        Transform transform = StandInTarget.transform;
        switch (_kind)
        {
            case Kind.Move:
                StandInFrom = transform.position;
                break;
            case Kind.MoveLocal:
                StandInFrom = transform.localPosition;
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
            if (_onUpdateColor != null)
            {
                _onUpdateColor(color);
            }
            else if (StandInHasTarget && StandInTarget != null)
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
        if (_kind == Kind.ValueFloat)
        {
            if (_onUpdateFloat != null)
            {
                _onUpdateFloat(value.x);
            }
            return;
        }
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
            case Kind.MoveLocal:
                transform.localPosition = value;
                break;
            case Kind.MoveAnchored:
                RectTransform rect = transform as RectTransform;
                if (rect != null)
                {
                    rect.anchoredPosition = new Vector2(value.x, value.y);
                }
                break;
            case Kind.Scale:
                transform.localScale = value;
                break;
        }
    }
}
