using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs actions after a delay in unscaled time, so they run while Time.timeScale is 0.
/// </summary>
public class UnScaledTime : CustomUnitySingletonPersistent<UnScaledTime>
{
    class Delayed
    {
        public float remaining;
        public Action action;
    }

    readonly List<Delayed> delayed = new List<Delayed>();

    public void setDelay(float seconds, Action action)
    {
        delayed.Add(new Delayed { remaining = seconds, action = action });
    }

    void Update()
    {
        foreach (Delayed d in delayed.ToArray())
        {
            d.remaining -= Time.unscaledDeltaTime;
            if (d.remaining <= 0)
            {
                delayed.Remove(d);
                d.action();
            }
        }
    }
}
