// Stand-in for DOTween's Tween (DG.Tweening), written from the game's callers: one value moved
// from where it is when the tween starts to its target, frame by frame, driven by TweenRunner.
using System;

namespace DG.Tweening
{
    public class Tween
    {
        // Frame times are floats, so 50 frames of 0.02 s may add up to a hair under 1 s.
        private const float Tolerance = 0.0001f;

        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Action begin;
        private readonly Action<float> apply;
        private readonly int createdFrame;
        private float delay;
        private float elapsed;
        private bool started;
        private Action onStart;
        private Action onComplete;

        /// <summary>
        /// begin reads the start value when the tween starts; apply(t) sets the value at t in
        /// [0, 1], where t = 1 must give exactly the target.
        /// </summary>
        internal Tween(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.begin = begin;
            this.apply = apply;
            createdFrame = UnityEngine.Time.frameCount;
            TweenRunner.Add(this);
        }

        /// <summary>Waits this many seconds before starting.</summary>
        public Tween SetDelay(float delay)
        {
            this.delay = Math.Max(0f, delay);
            return this;
        }

        /// <summary>Called once when the tween starts, after its delay.</summary>
        public Tween OnStart(Action action)
        {
            onStart = action;
            return this;
        }

        /// <summary>Called once when the tween reaches its target.</summary>
        public Tween OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Advances by deltaTime; returns false once the tween is over (done or its target gone).
        /// A tween does not move in the frame in which it was made.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            if (target == null)
            {
                return false;
            }
            if (UnityEngine.Time.frameCount == createdFrame)
            {
                return true;
            }
            elapsed += deltaTime;
            if (elapsed + Tolerance < delay)
            {
                return true;
            }
            if (!started)
            {
                started = true;
                begin();
                if (onStart != null)
                {
                    onStart();
                }
                if (target == null)
                {
                    return false;
                }
            }
            float run = elapsed - delay;
            if (run + Tolerance >= duration)
            {
                apply(1f);
                if (onComplete != null)
                {
                    onComplete();
                }
                return false;
            }
            apply(run / duration);
            return true;
        }
    }
}
