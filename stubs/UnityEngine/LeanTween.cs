// Stand-in for the LeanTween package (global LeanTween, LTDescr, LeanTweenType): tweens interpolated frame by frame by a hidden "~LeanTween" object.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only four of LeanTween's many ease types; any other value falls through to linear in Ease.
/// </summary>
public enum LeanTweenType { linear, easeOutExpo, easeInOutQuint, easeInOutExpo }

public class LTDescr
{
    internal GameObject gameObject;
    internal float time;
    internal Action begin;
    internal Action<float> apply;
    internal bool finished;

    float passed;
    bool started;
    bool pingPong;
    bool repeat;
    int loopCount;
    bool backwards;
    LeanTweenType ease = LeanTweenType.linear;
    Action onComplete;
    internal Action<float> onUpdateFloat;
    internal Action<Vector3> onUpdateVector3;
    internal Action<Color> onUpdateColor;

    internal LTDescr(int id, GameObject gameObject, float time)
    {
        this.id = id;
        this.gameObject = gameObject;
        this.time = time;
    }

    public int id { get; }

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
    public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        if (loopCount == 0) loopCount = -1;
        return this;
    }

    public LTDescr setRepeat(int repeat)
    {
        loopCount = repeat;
        this.repeat = true;
        return this;
    }

    // As in LeanTween, a reset descriptor no longer drives anything: the tween stops where it is.
    public LTDescr reset()
    {
        finished = true;
        begin = null;
        apply = null;
        onComplete = null;
        onUpdateFloat = null;
        onUpdateVector3 = null;
        onUpdateColor = null;
        return this;
    }

    // Advances the tween by dt; false once it is over.
    internal bool Step(float dt)
    {
        if (!started)
        {
            started = true;
            begin?.Invoke();
        }
        passed += dt;
        bool legDone = passed >= time;
        float t = time <= 0f || legDone ? 1f : passed / time;
        apply?.Invoke(Ease(backwards ? 1f - t : t));
        if (!legDone)
            return true;
        if ((!pingPong && !repeat) || loopCount == 0 || loopCount == 1)
        {
            finished = true;
            onComplete?.Invoke();
            return false;
        }
        if (loopCount > 0)
            loopCount--;
        if (pingPong)
            backwards = !backwards;
        passed = time > 0f ? passed - time : 0f;
        return true;
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeInOutQuint:
                return t < 0.5f ? 16f * t * t * t * t * t : 1f - (float)Math.Pow(-2 * t + 2, 5) / 2f;
            case LeanTweenType.easeInOutExpo:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
            default:
                return t;
        }
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween updater;
    static int lastId;

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        var d = Add(gameObject, time);
        d.apply = r => d.onUpdateFloat?.Invoke(from + (to - from) * r);
        return d;
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
    }

    public static LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time)
    {
        var d = Add(gameObject, time);
        d.apply = r => d.onUpdateVector3?.Invoke(Vector3.Lerp(from, to, r));
        return d;
    }

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        var d = Add(gameObject, time);
        d.apply = r => d.onUpdateColor?.Invoke(Color.Lerp(from, to, r));
        return d;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var d = Add(gameObject, time);
        var from = Vector3.zero;
        d.begin = () => from = gameObject.transform.localScale;
        d.apply = r => gameObject.transform.localScale = Vector3.Lerp(from, to, r);
        return d;
    }

    public static LTDescr move(GameObject gameObject, Transform to, float time)
    {
        var d = Add(gameObject, time);
        var from = Vector3.zero;
        d.begin = () => from = gameObject.transform.position;
        d.apply = r =>
        {
            if (to != null)
                gameObject.transform.position = Vector3.Lerp(from, to.position, r);
        };
        return d;
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var d = Add(gameObject, time);
        var from = Vector3.zero;
        d.begin = () => from = gameObject.transform.localPosition;
        d.apply = r => gameObject.transform.localPosition = Vector3.Lerp(from, to, r);
        return d;
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        var d = Add(gameObject, time);
        var from = Quaternion.identity;
        d.begin = () => from = gameObject.transform.localRotation;
        d.apply = r => gameObject.transform.localRotation = from * Quaternion.AngleAxis(add * r, axis);
        return d;
    }

    public static void cancel(int uniqueId)
    {
        var d = tweens.Find(t => t.id == uniqueId);
        if (d == null)
            return;
        d.finished = true;
        tweens.Remove(d);
    }

    static LTDescr Add(GameObject gameObject, float time)
    {
        if (updater == null)
        {
            tweens.RemoveAll(t => t.gameObject == null);
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            updater = go.AddComponent<LeanTween>();
        }
        // Ids here are a running count from one, while LeanTween's own ids pack a pool slot
        // together with a use counter.
        var d = new LTDescr(++lastId, gameObject, time);
        tweens.Add(d);
        return d;
    }

    private void Update()
    {
        if (updater != this)
            return;
        float dt = Time.deltaTime;
        foreach (var d in tweens.ToArray())
        {
            if (d.finished || d.gameObject == null || !d.Step(dt))
                tweens.Remove(d);
        }
    }
}
