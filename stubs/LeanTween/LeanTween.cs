// Stand-in for the LeanTween tween library: value, scale and move tweens that the engine's frame loop advances.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInCubic, easeOutCubic, easeInCirc, easeOutCirc, easeInOutCirc, easeInOutExpo }

public static class LeanTween
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();

    public static LTDescr value(float from, float to, float time) => Add(new LTDescr(null, null, false, from, to, default, time));

    public static LTDescr value(GameObject go, float from, float to, float time) => Add(new LTDescr(go, null, false, from, to, default, time));

    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(new LTDescr(go, go.transform, false, 0f, 1f, to, time));

    public static LTDescr scale(RectTransform rect, Vector3 to, float time) => Add(new LTDescr(rect.gameObject, rect, false, 0f, 1f, to, time));

    public static LTDescr move(GameObject go, Vector3 to, float time) => Add(new LTDescr(go, go.transform, true, 0f, 1f, to, time));

    public static void cancel(GameObject go)
    {
        if (go is null) return;
        foreach (var tween in _tweens.ToArray())
            if (ReferenceEquals(tween.Go, go)) Remove(tween);
    }

    public static void cancel(RectTransform rect)
    {
        if (rect is not null) cancel(rect.gameObject);
    }

    public static void cancelAll() => ResetState();

    internal static void UpdateTweens()
    {
        foreach (var tween in _tweens.ToArray())
            if (!tween.Removed) tween.Advance();
    }

    internal static void ResetState()
    {
        foreach (var tween in _tweens) tween.Removed = true;
        _tweens.Clear();
    }

    internal static void Remove(LTDescr tween)
    {
        tween.Removed = true;
        _tweens.Remove(tween);
    }

    private static LTDescr Add(LTDescr tween)
    {
        _tweens.Add(tween);
        return tween;
    }
}

public class LTDescr
{
    internal readonly GameObject Go;
    internal bool Removed;
    private readonly Transform _transform; // null for value tweens
    private readonly bool _move;
    private readonly float _from, _to, _time; // 0..1 for scale/move tweens
    private readonly Vector3 _toVector;
    private Vector3 _fromVector;
    private bool _hasFrom, _started, _ignoreTimeScale, _pingPong;
    private float _delay, _elapsed;
    private LeanTweenType _ease;
    private Action<float> _onUpdate;
    private Action _onComplete;
    private Action<object> _onCompleteParam;

    internal LTDescr(GameObject go, Transform transform, bool move, float from, float to, Vector3 toVector, float time)
    {
        Go = go;
        _transform = transform;
        _move = move;
        _from = from;
        _to = to;
        _toVector = toVector;
        _time = time;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate) { _onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { _onComplete = onComplete; return this; }
    /// <summary>
    /// This callback always receives null here, while LeanTween passes the value set with
    /// setOnCompleteParam.
    /// </summary>
    public LTDescr setOnComplete(Action<object> onComplete) { _onCompleteParam = onComplete; return this; }
    public LTDescr setEase(LeanTweenType ease) { _ease = ease; return this; }
    public LTDescr setEaseInCubic() => setEase(LeanTweenType.easeInCubic);
    public LTDescr setEaseOutCirc() => setEase(LeanTweenType.easeOutCirc);
    public LTDescr setEaseInOutCirc() => setEase(LeanTweenType.easeInOutCirc);
    public LTDescr setEaseInOutExpo() => setEase(LeanTweenType.easeInOutExpo);
    public LTDescr setDelay(float delay) { _delay = delay; return this; }
    public LTDescr setIgnoreTimeScale(bool ignore) { _ignoreTimeScale = ignore; return this; }
    public LTDescr setFrom(Vector3 from) { _fromVector = from; _hasFrom = true; return this; }
    public LTDescr setLoopPingPong() { _pingPong = true; return this; }

    internal void Advance()
    {
        if (Go is not null && Go == null)
        {
            LeanTween.Remove(this);
            return;
        }
        float dt = _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_delay > 0f)
        {
            _delay -= dt;
            if (_delay > 0f) return;
            dt = -_delay;
        }
        if (!_started)
        {
            _started = true;
            if (_transform != null && !_hasFrom) _fromVector = _move ? _transform.position : _transform.localScale;
        }
        _elapsed += dt;
        bool done = !_pingPong && _elapsed >= _time;
        float t = 1f;
        if (!done && !_pingPong) t = _elapsed / _time;
        else if (_pingPong && _time > 0f)
        {
            float phase = _elapsed / _time % 2f;
            t = phase <= 1f ? phase : 2f - phase;
        }
        try
        {
            float f = done ? 1f : Ease(_ease, t);
            if (_transform != null)
            {
                Vector3 a = _fromVector, b = _toVector;
                Vector3 v = done ? b : new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
                if (_move) _transform.position = v;
                else _transform.localScale = v;
            }
            _onUpdate?.Invoke(done ? _to : _from + (_to - _from) * f);
            if (!done) return;
            LeanTween.Remove(this);
            _onComplete?.Invoke();
            _onCompleteParam?.Invoke(null);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            LeanTween.Remove(this);
        }
    }

    // Standard easing curves: fraction of time (0..1) to fraction of the change.
    private static float Ease(LeanTweenType ease, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        switch (ease)
        {
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case LeanTweenType.easeInCirc: return 1f - MathF.Sqrt(1f - t * t);
            case LeanTweenType.easeOutCirc: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
            case LeanTweenType.easeInOutCirc:
                return t < 0.5f
                    ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f
                    : (1f + MathF.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t))) / 2f;
            case LeanTweenType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : 1f - MathF.Pow(2f, 10f - 20f * t) / 2f;
            default: return t;
        }
    }
}
