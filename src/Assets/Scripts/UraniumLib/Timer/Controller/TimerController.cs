/*
 * Counts currentTime down from releaseTime in FixedUpdate, either by the step's delta on every
 * step or in whole updateRate chunks, and calls onTick after each change. On reaching zero it
 * calls onRelease, then either restarts from releaseTime when cycled or disposes and destroys the
 * component. Time spent with the application out of focus is subtracted through an event
 * subscription, which Pause, Dispose and OnDestroy remove. Set it up either with Initialize or
 * with the chained setters, calling SetReleaseTime before SetCurrentTime because a current time of
 * zero falls back to releaseTime.
 */
using System;
using UnityEngine;

/// <summary>
/// Controls TimerView
/// </summary>
public class TimerController : MonoBehaviour
{
    public float GetCurrentTime() { return currentTime; }

    public void ReduceTime(float reduceTime)
    {
        currentTime -= reduceTime;
    }

    public void ReduceTime(float reduceTime, float duration)
    {
        // The tween only moves currentTime and ticks. Release still waits for the next check in
        // internalUpdate.
        LeanTween.value(gameObject, currentTime, currentTime - reduceTime, duration).setOnUpdate((float time) =>
        {
            currentTime = time;
            onTick?.Invoke(currentTime);
        });
    }

    TimerView view;

    protected float releaseTime;
    protected float currentTime;
    protected float subCurrentTime;

    protected Action onRelease;
    protected Action<float> onTick;
    protected Action onDispose;
    protected Action<float> onFocusCallback;

    protected bool updateEveryFrame;
    protected float subRealeseTime = 1f;

    bool isCycled;

    public void Initialize(float releaseTime, Action onRelease = null, bool isCycled = false, float updateRate = 1f, float currentTime = 0, Action onDispose = null)
    {
        enabled = true;

        this.onRelease = onRelease;
        this.onDispose = onDispose;

        this.releaseTime = releaseTime;

        // Zero means "start full", so a timer cannot be initialized at exactly zero.
        if (currentTime == 0)
            this.currentTime = releaseTime;
        else
            this.currentTime = currentTime;

        // updateRate only matters when UpdateEveryFrame has not been set.
        subRealeseTime = updateRate;

        this.isCycled = isCycled;

        view = GetComponent<TimerView>();
        if (view != null)
            view.Initialize(releaseTime);

        Events.OnApplicationFocusIn.Subscribe(onFocusBack);
    }

    /// <summary>
    /// Can change time before Initialization (np used Zeros)
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public TimerController SetReleaseTime(float time)
    {
        releaseTime = time;
        return this;
    }

    /// <summary>
    /// Can change time before Initialization (np used Zeros)
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public TimerController SetCurrentTime(float time)
    {
        if (time == 0)
            currentTime = releaseTime;
        else
            currentTime = time;
        return this;
    }

    public TimerController Play()
    {
        enabled = true;
        return this;
    }

    public TimerController Loop(bool value = true)
    {
        isCycled = value;
        return this;
    }

    public TimerController SetOnFocusBack(Action<float> onFocusBack)
    {
        onFocusCallback = onFocusBack;
        return this;
    }

    public TimerController UpdateEveryFrame()
    {
        updateEveryFrame = true;
        return this;
    }

    public void Pause()
    {
        enabled = false;
        // Unsubscribing here keeps time spent away while paused from being subtracted on return.
        Events.OnApplicationFocusIn.Unsubscribe(onFocusBack);
    }

    public void Resume()
    {
        enabled = true;
        Events.OnApplicationFocusIn.Subscribe(onFocusBack);
    }

    private void onFocusBack(object[] parameters)
    {
        TimeSpan timeSpan = (TimeSpan)parameters[0];
        // This expects the event to pass a TimeSpan first. The subtraction can push the time below
        // zero, and release then waits for the next update check.
        currentTime -= (float)timeSpan.TotalSeconds;
        onFocusCallback?.Invoke(currentTime);
    }

    public void Dispose()
    {
        onDispose?.Invoke();
        Events.OnApplicationFocusIn.Unsubscribe(onFocusBack);
        // Destroy takes effect at the end of the frame. OnDestroy also unsubscribes, which covers
        // destruction that bypasses Dispose.
        Destroy(this);
    }

    void OnDestroy()
    {
        Events.OnApplicationFocusIn.Unsubscribe(onFocusBack);
    }

    public TimerController SetOnTick(Action<float> onTick = null) // for using in initializer (preferable, for tutorial)
    {
        this.onTick = onTick;
        // Replaces all tick handlers and immediately reports the current time.
        this.onTick?.Invoke(currentTime);
        return this;
    }
    public TimerController SetOnRelease(Action onRelease) // for using in initializer (preferable)
    {
        this.onRelease = onRelease;
        return this;
    }



    public TimerController AddOnTick(Action<float> onTick) // for using in initializer (preferable, for tutorial)
    {
        if (onTick == null)
        {
            return this;
        }
        this.onTick += onTick;
        return this;
    }
    public TimerController RemoveOnTick(Action<float> onTick) // for using in initializer (preferable, for tutorial)
    {
        this.onTick -= onTick;
        return this;
    }
    public TimerController AddOnRelease(Action onRelease) // for using in initializer (preferable)
    {
        this.onRelease += onRelease;
        return this;
    }
    public TimerController  RemoveOnRelease(Action onRelease) // for using in initializer (preferable)
    {
        this.onRelease -= onRelease;
        return this;
    }



    public TimerController ChangeTime(float time) // for using in initializer (preferable)
    {
        // Positive values extend the countdown and negative values shorten it.
        currentTime += time;
        onTick?.Invoke(currentTime);
        return this;
    }

    public void UnsetOnTick()
    {
        onTick = null;
    }

    public bool isVisible
    {
        set
        {
            if (view == null)
            {
                Debug.LogException(new Exception("View has not been assigned Exception"));
                return;
            }
            if (value)
            {
                // Setting true replaces every other tick handler with the view update, and setting
                // false clears them all.
                onTick = (_) => { view.UpdateElements(currentTime); };
                onTick(currentTime);
            }
            else
            {
                onTick = null;
            }
        }
    }

    public void FixedUpdate()
    {
        internalUpdate();
    }

    protected virtual void internalUpdate()
    {
        // Time.deltaTime inside FixedUpdate is the fixed step, so this mode ticks and then
        // subtracts one fixed step per call.
        if (updateEveryFrame)
        {
            onTick?.Invoke(currentTime);
            currentTime -= Time.deltaTime;
            if (currentTime <= 0)
                Release();
        }
        else
        {
            if (subCurrentTime < subRealeseTime)
            {
                // A chunk is taken on the step after the accumulator reaches updateRate. With
                // updateRate 1 and a 0.02 s step, about one second is removed roughly every 51
                // steps.
                subCurrentTime += Time.deltaTime;
            }
            else
            {
                subCurrentTime = 0;
                currentTime -= subRealeseTime;
                onTick?.Invoke(currentTime);

                if (currentTime <= 0)
                    Release();
            }
        }
    }

    void Release()
    {
        if (isCycled)
        {
            onRelease?.Invoke();
            // Any overshoot below zero is discarded when a cycled timer restarts.
            currentTime = releaseTime;
        }
        else
        {
            onRelease?.Invoke();
            Dispose();
        }
    }
}
