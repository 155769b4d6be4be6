// Stand-in for DOTween's shortcut extensions (DG.Tweening): DOFade, DOMove, DOScaleX, DOScale and
// DOIntensity, each a Tween from the current value to the given one over the given seconds.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenShortcuts
    {
        /// <summary>Fades the text's colour alpha to endAlpha.</summary>
        public static Tween DOFade(this Text target, float endAlpha, float duration)
        {
            float from = 0f;
            return new Tween(target, duration,
                () => from = target.color.a,
                t =>
                {
                    Color c = target.color;
                    target.color = new Color(c.r, c.g, c.b, t >= 1f ? endAlpha : from + (endAlpha - from) * t);
                });
        }

        /// <summary>Moves the transform's world position to endValue.</summary>
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tween(target, duration,
                () => from = target.position,
                t => target.position = t >= 1f ? endValue : Between(from, endValue, t));
        }

        /// <summary>Scales the transform's local x to endValue.</summary>
        public static Tween DOScaleX(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tween(target, duration,
                () => from = target.localScale.x,
                t =>
                {
                    Vector3 s = target.localScale;
                    target.localScale = new Vector3(t >= 1f ? endValue : from + (endValue - from) * t, s.y, s.z);
                });
        }

        /// <summary>Scales the transform's local scale to endValue.</summary>
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tween(target, duration,
                () => from = target.localScale,
                t => target.localScale = t >= 1f ? endValue : Between(from, endValue, t));
        }

        /// <summary>Takes the light's intensity to endValue.</summary>
        public static Tween DOIntensity(this Light target, float endValue, float duration)
        {
            float from = 0f;
            return new Tween(target, duration,
                () => from = target.intensity,
                t => target.intensity = t >= 1f ? endValue : from + (endValue - from) * t);
        }

        private static Vector3 Between(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }
}
