// Stand-in for DOTween's hidden updater (DG.Tweening): a kept GameObject whose Update advances
// every live Tween by Time.deltaTime. Made on first use and made again if it was destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class TweenRunner : MonoBehaviour
    {
        private static TweenRunner runner;
        private static readonly List<Tween> live = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                GameObject holder = new GameObject("[DOTween]");
                runner = holder.AddComponent<TweenRunner>();
                DontDestroyOnLoad(holder);
            }
            live.Add(tween);
        }

        private void Update()
        {
            if (runner != this)
            {
                return;
            }
            float deltaTime = Time.deltaTime;
            // Callbacks may start new tweens; they join the list and wait for the next frame.
            foreach (Tween tween in live.ToArray())
            {
                bool alive;
                try
                {
                    alive = tween.Step(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogError("DOTween: a tween stopped on an error: " + e);
                    alive = false;
                }
                if (!alive)
                {
                    live.Remove(tween);
                }
            }
        }
    }
}
