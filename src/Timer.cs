/*
 * Polled timer that stays idle until Start; each exec call fires the callback once more than delay
 * seconds have passed since the last firing or since Start, and increases currentCount. A positive
 * repeatCount stops it after that many firings, while the default -1 keeps it running until Stop.
 */
using System;
using UnityEngine;

/// <summary>
/// 计时器
/// </summary>
public class Timer
{
    public int currentCount;
    public int repeatCount;
    public float delay;

    private float LastTime;
    private Action<Timer> callback;
    private bool isStart;

    public Timer(float delaySeconds, Action<Timer> callback, int repeatCount = -1)
    {
        this.delay = delaySeconds;
        this.callback = callback;
        this.repeatCount = repeatCount;
        this.LastTime = Time.time;
    }

    /// <summary>
    /// 启动定时器，只有在此方法执行之后才开始计时
    /// </summary>
    public void Start()
    {
        this.isStart = true;
        this.LastTime = Time.time;
    }

    /// <summary>
    /// 停止定时器
    /// </summary>
    public void Stop()
    {
        this.isStart = false;
    }

    public void exec(float time)
    {
        // The comparison is strict, and exec fires at most once per call, so it must be fed
        // Time.time regularly, for example every frame.
        if (isStart && time - LastTime > delay)
        {
            if (callback != null)
            {
                this.callback(this);
            }
            LastTime = time;
            currentCount++;
            if (repeatCount > 0 && currentCount >= repeatCount)
            {
                isStart = false;
            }
        }
    }
}
