// Stand-in for DOTween (not the real library): the tweens that the game's scripts call. Each moves
// its value from where it stands when it starts to the end value over its duration, frame by
// frame, then runs OnComplete; SetUpdate(true) makes it ignore the time scale.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only two eases, Linear and OutQuad (k·(2−k)); DOTween itself offers many more.
    /// </summary>
    public enum Ease { Linear, OutQuad }

    public class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal bool unscaled, started;
        internal Ease ease = Ease.OutQuad;
        internal Func<Action<float>> start;
        internal Action<float> apply;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    /// <summary>Runs the live tweens each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent current;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!current)
            {
                tweens.Clear();
                current = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (!t.target)
                {
                    tweens.Remove(t);
                    continue;
                }
                if (!t.started)
                {
                    t.started = true;
                    t.apply = t.start();
                }
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float k = t.duration <= 0 ? 1 : Mathf.Clamp01(t.elapsed / t.duration);
                t.apply(t.ease == Ease.Linear ? k : k * (2 - k));
                if (k < 1) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float duration, Func<Action<float>> start) =>
            DOTweenComponent.Add(new Tweener { target = target, duration = duration, start = start });

        static Tweener Move(Transform t, float duration, Func<Vector3, Vector3> end) =>
            To(t, duration, () =>
            {
                Vector3 from = t.localPosition, to = end(from);
                return k => t.localPosition = Vector3.Lerp(from, to, k);
            });

        static Func<Action<float>> Turn(Func<Vector3> get, Action<Vector3> set, Vector3 to) => () =>
        {
            Vector3 from = get();
            return k => set(new Vector3(Mathf.LerpAngle(from.x, to.x, k), Mathf.LerpAngle(from.y, to.y, k), Mathf.LerpAngle(from.z, to.z, k)));
        };

        static Func<Action<float>> Lerp(Func<float> get, Action<float> set, float to) => () =>
        {
            float from = get();
            return k => set(Mathf.Lerp(from, to, k));
        };

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => Move(t, duration, _ => endValue);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) => Move(t, duration, p => new Vector3(endValue, p.y, p.z));
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => Move(t, duration, p => new Vector3(p.x, endValue, p.z));

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, Turn(() => t.localEulerAngles, v => t.localEulerAngles = v, endValue));

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            To(t, duration, Turn(() => t.eulerAngles, v => t.eulerAngles = v, endValue));

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            To(g, duration, Lerp(() => g.alpha, v => g.alpha = v, endValue));

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) =>
            To(c, duration, Lerp(() => c.orthographicSize, v => c.orthographicSize = v, endValue));
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }
}
