// Stand-in for the Pixelplacement tween library: each tween interpolates from its start to its end value over its
// duration, after its delay, one step each frame of the engine loop.
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Pixelplacement
{
    public static class Tween
    {
        /// <summary>
        /// Returns nothing here, whereas the Pixelplacement library's Tween methods return the
        /// started tween as a TweenBase that callers can keep.
        /// </summary>
        public static void Value(UnityEngine.Color startValue, UnityEngine.Color endValue, Action<UnityEngine.Color> valueUpdatedCallback, float duration, float delay = 0f)
        {
            Run(() => startValue, endValue, valueUpdatedCallback, duration, delay);
        }

        public static void Color(TMP_Text target, UnityEngine.Color endValue, float duration, float delay)
        {
            Run(() => target.color, endValue, c => target.color = c, duration, delay);
        }

        public static void LightIntensity(Light target, float endValue, float duration, float delay)
        {
            float start = 0f;
            EngineLoop.StartRoutine(null, Steps(() => start = target.intensity, t => target.intensity = start + (endValue - start) * t, duration, delay));
        }

        private static void Run(Func<UnityEngine.Color> start, UnityEngine.Color end, Action<UnityEngine.Color> set, float duration, float delay)
        {
            UnityEngine.Color from = default;
            EngineLoop.StartRoutine(null, Steps(() => from = start(), t => set(new UnityEngine.Color(
                from.r + (end.r - from.r) * t,
                from.g + (end.g - from.g) * t,
                from.b + (end.b - from.b) * t,
                from.a + (end.a - from.a) * t)), duration, delay));
        }

        private static IEnumerator Steps(Action begin, Action<float> apply, float duration, float delay)
        {
            if (delay > 0f) { yield return new WaitForSeconds(delay); }
            begin();
            double startTime = EngineLoop.Now;
            while (true)
            {
                float t = duration <= 0f ? 1f : (float)Math.Min(1.0, (EngineLoop.Now - startTime) / duration);
                apply(t);
                if (t >= 1f) { yield break; }
                yield return null;
            }
        }
    }
}
