// A small stand-in for the LeanTween tween library, written from its callers in the game's scripts.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tween. Its progress runs from 0 to 1 over its time, through its ease; a ping-pong runs back
/// to 0 again.
/// </summary>
public class LTDescr
{
    private static int lastId;

    public int uniqueId { get; private set; }

    internal readonly GameObject go;
    internal bool paused;
    internal bool alive = true;
    internal Action onStart = () => { };
    internal Action<float> onProgress = (p) => { };
    internal Action onComplete;

    private readonly float time;
    private float elapsed;
    private bool started;
    private int legs = 1;
    private Func<float, float> ease = (t) => t;

    internal LTDescr(GameObject go, float time)
    {
        uniqueId = ++lastId;
        this.go = go;
        this.time = time;
    }

    /// <summary>
    /// The curve maps the elapsed fraction to the progress; a missing curve leaves it linear.
    /// </summary>
    public LTDescr setEase(AnimationCurve curve)
    {
        ease = (curve != null) ? (Func<float, float>)curve.Evaluate : (t) => t;
        return this;
    }

    public LTDescr setEaseInOutSine()
    {
        ease = (t) => -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>
    /// There and back n times, each way taking the tween's time; it ends where it began.
    /// </summary>
    public LTDescr setLoopPingPong(int n)
    {
        legs = (n > 0) ? n * 2 : 1;
        return this;
    }

    /// <summary>
    /// Takes the start values on the first step, then applies the progress. True once the last
    /// value is applied.
    /// </summary>
    internal bool Step(float deltaTime)
    {
        if (!started)
        {
            started = true;
            onStart();
        }
        elapsed += deltaTime;
        if (elapsed >= time * legs)
        {
            onProgress(ease((legs > 1) ? 0f : 1f));
            return true;
        }
        int leg = (int)(elapsed / time);
        float fraction = elapsed / time - leg;
        if (leg % 2 == 1)
        {
            fraction = 1f - fraction;
        }
        onProgress(ease(fraction));
        return false;
    }
}

/// <summary>
/// Starts, cancels, pauses and advances tweens. The engine calls Update once a frame.
/// </summary>
public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    /// <summary>
    /// Advances every tween by the scaled frame time. Tweens started during this tick first move
    /// on the next one; a tween cancelled during it does not run afterwards.
    /// </summary>
    internal static void Update()
    {
        float deltaTime = Time.deltaTime;
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.alive)
            {
                continue;
            }
            if (tween.go == null)
            {
                Remove(tween);
                continue;
            }
            if (tween.paused)
            {
                continue;
            }
            if (tween.Step(deltaTime) && tween.alive)
            {
                Remove(tween);
                if (tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        LTDescr tween = Add(go, time);
        tween.onStart = () => from = go.transform.position;
        tween.onProgress = (p) => go.transform.position = from + (to - from) * p;
        return tween;
    }

    public static LTDescr moveX(GameObject go, float to, float time)
    {
        return moveAlong(go, to, time, true);
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        return moveAlong(go, to, time, false);
    }

    /// <summary>
    /// Moves the world position along x or y only.
    /// </summary>
    private static LTDescr moveAlong(GameObject go, float to, float time, bool alongX)
    {
        float from = 0f;
        LTDescr tween = Add(go, time);
        tween.onStart = () => from = alongX ? go.transform.position.x : go.transform.position.y;
        tween.onProgress = (p) =>
        {
            Vector3 position = go.transform.position;
            if (alongX)
            {
                position.x = from + (to - from) * p;
            }
            else
            {
                position.y = from + (to - from) * p;
            }
            go.transform.position = position;
        };
        return tween;
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        Vector3 from = Vector3.one;
        LTDescr tween = Add(go, time);
        tween.onStart = () => from = go.transform.localScale;
        tween.onProgress = (p) => go.transform.localScale = from + (to - from) * p;
        return tween;
    }

    /// <summary>
    /// Turns the object about the axis by degrees in all.
    /// </summary>
    public static LTDescr rotateAround(GameObject go, Vector3 axis, float degrees, float time)
    {
        float turned = 0f;
        LTDescr tween = Add(go, time);
        tween.onProgress = (p) =>
        {
            go.transform.Rotate(axis, degrees * p - turned);
            turned = degrees * p;
        };
        return tween;
    }

    /// <summary>
    /// Calls back every frame with the value between from and to.
    /// </summary>
    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        LTDescr tween = Add(go, time);
        tween.onProgress = (p) => callback(from + (to - from) * p);
        return tween;
    }

    /// <summary>
    /// Fades the Image on the object.
    /// </summary>
    public static LTDescr alpha(RectTransform rect, float to, float time)
    {
        Image image = null;
        float from = 0f;
        LTDescr tween = Add(rect.gameObject, time);
        tween.onStart = () =>
        {
            image = rect.GetComponent<Image>();
            from = (image != null) ? image.color.a : 0f;
        };
        tween.onProgress = (p) =>
        {
            if (image != null)
            {
                Color color = image.color;
                color.a = from + (to - from) * p;
                image.color = color;
            }
        };
        return tween;
    }

    public static LTDescr delayedCall(GameObject go, float seconds, Action callback)
    {
        return Add(go, seconds).setOnComplete(callback);
    }

    /// <summary>
    /// Ends every tween of the object without completing it.
    /// </summary>
    public static void cancel(GameObject go)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (ReferenceEquals(tween.go, go))
            {
                Remove(tween);
            }
        }
    }

    public static void cancel(GameObject go, int id)
    {
        cancel(go, id, false);
    }

    public static void cancel(GameObject go, int id, bool callOnComplete)
    {
        LTDescr tween = tweens.Find((t) => t.uniqueId == id && ReferenceEquals(t.go, go));
        if (tween == null)
        {
            return;
        }
        Remove(tween);
        if (callOnComplete && tween.onComplete != null)
        {
            tween.onComplete();
        }
    }

    public static void pause(GameObject go)
    {
        foreach (LTDescr tween in tweens)
        {
            if (ReferenceEquals(tween.go, go))
            {
                tween.paused = true;
            }
        }
    }

    public static void resume(GameObject go)
    {
        foreach (LTDescr tween in tweens)
        {
            if (ReferenceEquals(tween.go, go))
            {
                tween.paused = false;
            }
        }
    }

    /// <summary>
    /// True while the tween lives, paused or not.
    /// </summary>
    public static bool isTweening(int id)
    {
        return tweens.Exists((t) => t.uniqueId == id);
    }

    private static LTDescr Add(GameObject go, float time)
    {
        LTDescr tween = new LTDescr(go, time);
        tweens.Add(tween);
        return tween;
    }

    private static void Remove(LTDescr tween)
    {
        tween.alive = false;
        tweens.Remove(tween);
    }
}
