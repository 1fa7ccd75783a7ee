// Stand-in for the DOTween plug-in (DG.Tweening): the two tweens and the ease that the game uses,
// run as coroutines on the engine stand-in's virtual clock.
using System;
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutSine }

    public class Tweener
    {
        private readonly float duration;
        private readonly Action<float> apply;
        /// <summary>
        /// The stub's default ease is Linear, while DOTween's default is OutQuad unless changed in
        /// its settings.
        /// </summary>
        private Ease ease = Ease.Linear;

        internal Tweener(float duration, Action<float> apply)
        {
            this.duration = duration;
            this.apply = apply;
            TweenRunner.Get().StartCoroutine(Run());
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        private IEnumerator Run()
        {
            float start = Time.time;
            while (true)
            {
                float t = duration > 0 ? Math.Min(1f, (Time.time - start) / duration) : 1f;
                apply(ease == Ease.OutSine ? (float)Math.Sin(t * Math.PI / 2) : t);
                if (t >= 1f) yield break;
                yield return null;
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale;
            return new Tweener(duration, t => target.localScale = new Vector3(
                Lerp(from.x, endValue, t), Lerp(from.y, endValue, t), Lerp(from.z, endValue, t)));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float from = target.anchoredPosition.x;
            return new Tweener(duration, t => target.anchoredPosition = new Vector2(Lerp(from, endValue, t), target.anchoredPosition.y));
        }

        private static float Lerp(float from, float to, float t) => from + (to - from) * t;
    }

    /// <summary>The scene object whose coroutines run the tweens, made again after the scene is cleared.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner instance;

        internal static TweenRunner Get() => instance ? instance : instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
    }
}
