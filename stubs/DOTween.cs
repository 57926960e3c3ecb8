// Stand-in for DOTween (DG.Tweening): tweens, sequences and delayed calls that really run over
// frame time, with their eases, delays, loops and completions. A DOTweenComponent the stand-in
// creates steps them each frame; a tween whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public enum Ease { OutQuad, InBack, OutBack }

    public delegate void TweenCallback();
    public delegate void TweenCallback<T>(T value);

    public class Tween {
        internal object target;
        internal float duration, delay, position;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        // Reads the start values when the tween first runs and gives what applies an eased 0..1.
        internal Func<Action<float>> setup;
        Action<float> apply;
        bool running;

        internal float Length { get { return delay + duration; } }
        internal virtual bool Dead { get { return target is UnityEngine.Object o && o == null; } }

        internal virtual void Goto(float time) {
            if (time < delay) {
                return;
            }
            if (!running) {
                running = true;
                apply = setup?.Invoke();
            }
            float t = duration > 0 ? Math.Min((time - delay) / duration, 1f) : 1f;
            apply?.Invoke(Evaluate(ease, t));
        }

        // Moves on by dt; false once the tween has completed or its target is gone.
        internal bool Step(float dt) {
            if (Dead) {
                return false;
            }
            position += dt;
            if (position < Length) {
                Goto(position);
                return true;
            }
            Goto(Length);
            // A delayed tween waits out its delay again before every loop in this stub, since
            // Length includes the delay and position only drops by Length, while DOTween waits
            // only before the first loop.
            if (loops != -1 && --loops <= 0) {
                onComplete?.Invoke();
                return false;
            }
            position -= Length;
            return true;
        }

        static float Evaluate(Ease ease, float t) {
            const float s = 1.70158f;
            switch (ease) {
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                default:
                    return -t * (t - 2);
            }
        }
    }

    public class Tweener : Tween {
    }

    public class Sequence : Tween {
        readonly List<(float start, Tween tween)> items = new List<(float, Tween)>();

        internal override bool Dead { get { return items.Any(i => i.tween.Dead); } }

        public Sequence Append(Tween t) {
            DOTween.tweens.Remove(t);
            items.Add((duration, t));
            duration += t.Length;
            return this;
        }

        public Sequence AppendInterval(float interval) {
            duration += interval;
            return this;
        }

        internal override void Goto(float time) {
            foreach (var item in items.Where(i => time - delay >= i.start)) {
                item.tween.Goto(Math.Min(time - delay - item.start, item.tween.Length));
            }
        }
    }

    public static class DOTween {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        internal static T Add<T>(T t) where T : Tween {
            if (driver == null) {
                driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
                UnityEngine.Object.DontDestroyOnLoad(driver.gameObject);
            }
            tweens.Add(t);
            return t;
        }

        internal static Tweener To(object target, float duration, Func<Action<float>> setup) {
            return Add(new Tweener { target = target, duration = duration, setup = setup });
        }

        public static Sequence Sequence() {
            return Add(new Sequence());
        }
    }

    public class DOTweenComponent : MonoBehaviour {
        void Update() {
            foreach (Tween t in DOTween.tweens.ToList()) {
                if (DOTween.tweens.Contains(t) && !t.Step(Time.deltaTime)) {
                    DOTween.tweens.Remove(t);
                }
            }
        }

        void OnDestroy() {
            DOTween.tweens.Clear();
        }
    }

    public static class DOVirtual {
        // The stand-in's clock has no time scale, so every delay runs on real frame time.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) {
            return DOTween.Add(new Tween { delay = delay, onComplete = callback });
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate) {
            return DOTween.To(null, duration, () => k => onVirtualUpdate(from + (to - from) * k));
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions {
        public static Tweener DOFade(this Graphic g, float endValue, float duration) {
            return DOTween.To(g, duration, () => {
                float a = g.color.a;
                return k => g.color = new Color(g.color.r, g.color.g, g.color.b, a + (endValue - a) * k);
            });
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) {
            return DOTween.To(g, duration, () => {
                Color c = g.color;
                return k => g.color = c + (endValue - c) * k;
            });
        }

        public static Tweener DOAnchorPos(this RectTransform rt, Vector2 endValue, float duration) {
            return DOTween.To(rt, duration, () => {
                Vector2 p = rt.anchoredPosition;
                return k => rt.anchoredPosition = p + (endValue - p) * k;
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform rt, float endValue, float duration) {
            return DOTween.To(rt, duration, () => {
                float y = rt.anchoredPosition.y;
                return k => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, y + (endValue - y) * k);
            });
        }

        public static Tweener DOSizeDelta(this RectTransform rt, Vector2 endValue, float duration) {
            return DOTween.To(rt, duration, () => {
                Vector2 s = rt.sizeDelta;
                return k => rt.sizeDelta = s + (endValue - s) * k;
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) {
            return DOTween.To(t, duration, () => {
                Vector3 s = t.localScale;
                return k => t.localScale = s + (endValue - s) * k;
            });
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration) {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Swings the scale out by punch and back, dying away, to where it started.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration) {
            // DOTween's DOPunchScale also takes vibrato and elasticity; this stub has neither and
            // always swings through two sine cycles that fade linearly to zero.
            return DOTween.To(t, duration, () => {
                Vector3 s = t.localScale;
                return k => t.localScale = s + punch * (Mathf.Sin(k * Mathf.PI * 4) * (1 - k));
            });
        }

        /// <summary>
        /// Unlike DOTween's DOKill, this takes no complete flag and returns nothing.
        /// </summary>
        public static void DOKill(this Component target) {
            DOTween.tweens.RemoveAll(t => t.target == (object)target);
        }
    }
}
