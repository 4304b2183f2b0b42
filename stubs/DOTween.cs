// Small working replacement for DOTween (DG.Tweening): tweens that ease a value over frames,
// sequences, punches, shakes and delayed calls, advanced each frame by a hidden component. Only the
// members that src/ calls.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { InBack, InCubic, InOutSine, InQuad, OutBack, OutCubic, OutQuad }

    public class Tween
    {
        internal float duration, elapsed;
        internal bool unscaled, done;
        Func<Action<float>> begin;
        Action<float> apply;
        Ease ease = Ease.OutQuad;
        AnimationCurve curve;
        Action onComplete;

        // begin is called the first time the tween runs: it reads the start value and returns
        // what sets the value for an eased progress.
        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
            TweenRunner.Add(this);
        }

        public void Kill() => done = true;

        public Tween SetEase(Ease ease) { this.ease = ease; curve = null; return this; }
        public Tween SetEase(AnimationCurve animCurve) { curve = animCurve; return this; }
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween OnComplete(Action action) { onComplete = action; return this; }

        // Moves the tween to the given time; true once it has ended or was killed.
        internal virtual bool Goto(float time)
        {
            if (done) return true;
            if (begin != null)
            {
                apply = begin();
                begin = null;
            }
            elapsed = time;
            float k = duration > 0 ? Math.Min(time / duration, 1) : 1;
            apply?.Invoke(curve != null ? curve.Evaluate(k) : Eased(k));
            if (k < 1) return false;
            done = true;
            onComplete?.Invoke();
            return true;
        }

        float Eased(float k)
        {
            const float back = 1.70158f;
            return ease switch
            {
                Ease.InBack => k * k * ((back + 1) * k - back),
                Ease.InCubic => k * k * k,
                Ease.InOutSine => (1 - MathF.Cos(MathF.PI * k)) / 2,
                Ease.InQuad => k * k,
                Ease.OutBack => 1 + (back + 1) * MathF.Pow(k - 1, 3) + back * MathF.Pow(k - 1, 2),
                Ease.OutCubic => 1 - MathF.Pow(1 - k, 3),
                _ => k * (2 - k),
            };
        }
    }

    /// <summary>Runs its tweens on one timeline; each starts when the sequence reaches it.</summary>
    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastAt;

        internal Sequence() : base(0, null) { }

        public Sequence Append(Tween t)
        {
            lastAt = duration;
            return Insert(t);
        }

        public Sequence Join(Tween t) => Insert(t);

        public Sequence AppendInterval(float interval)
        {
            lastAt = duration;
            duration += interval;
            return this;
        }

        Sequence Insert(Tween t)
        {
            TweenRunner.Remove(t);
            items.Add((lastAt, t));
            duration = Math.Max(duration, lastAt + t.duration);
            return this;
        }

        internal override bool Goto(float time)
        {
            if (!done)
                foreach (var (at, tween) in items)
                    if (time >= at)
                        tween.Goto(time - at);
            return base.Goto(time);
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = true) =>
            new Tween(delay, null).SetUpdate(ignoreTimeScale).OnComplete(callback);
    }

    /// <summary>The hidden component whose Update advances every running tween.</summary>
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        /// <summary>
        /// Engine.LoadScene destroys this object with the rest of the scene, so the next tween
        /// makes a new runner and every tween still running is dropped; DOTween's own runner
        /// survives scene loads.
        /// </summary>
        static List<Tween> Tweens =>
            (instance == null ? instance = new GameObject("[DOTween]").AddComponent<TweenRunner>() : instance).tweens;

        internal static void Add(Tween t) => Tweens.Add(t);
        internal static void Remove(Tween t) => Tweens.Remove(t);

        void Update()
        {
            foreach (var t in tweens.ToArray())
                if (t.Goto(t.elapsed + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)))
                    tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To(float duration, Func<Action<float>> begin) => new Tween(duration, begin);
        static float Lerp(float a, float b, float k) => a + (b - a) * k;
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;

        // A punch swings about the start vibrato times, dying out; elasticity scales the swings
        // back past the start.
        static float Swing(float k, int vibrato, float elasticity)
        {
            float s = MathF.Sin(k * vibrato * MathF.PI);
            return (s < 0 ? s * elasticity : s) * (1 - k);
        }

        public static Tween DOMove(this Transform t, Vector3 endValue, float duration) =>
            To(duration, () => { var a = t.position; return k => t.position = Lerp(a, endValue, k); });

        public static Tween DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            To(duration, () => { var a = t.localPosition; return k => t.localPosition = Lerp(a, endValue, k); });

        public static Tween DORotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            To(duration, () => { var a = t.rotation; return k => t.rotation = Quaternion.Slerp(a, endValue, k); });

        public static Tween DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            To(duration, () => { var a = t.localRotation; return k => t.localRotation = Quaternion.Slerp(a, endValue, k); });

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(duration, () => { var a = t.localScale; return k => t.localScale = Lerp(a, endValue, k); });

        public static Tween DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(Vector3.one * endValue, duration);

        public static Tween DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) =>
            To(duration, () => { var a = t.localPosition; return k => t.localPosition = a + punch * Swing(k, vibrato, elasticity); });

        public static Tween DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) =>
            To(duration, () => { var a = t.localRotation; return k => t.localRotation = a * Quaternion.Euler(punch * Swing(k, vibrato, elasticity)); });

        public static Tween DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) =>
            To(duration, () => { var a = t.localScale; return k => t.localScale = a + punch * Swing(k, vibrato, elasticity); });

        // Random offsets within strength each frame, shrinking toward the end when fadeOut; it ends
        // at the start.
        public static Tween DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato,
            float randomness, bool snapping, bool fadeOut) =>
            To(duration, () =>
            {
                var a = t.localPosition;
                // vibrato, randomness and snapping are ignored: a new offset is drawn every frame,
                // where DOTween shakes vibrato times, varies the direction by randomness and
                // rounds to integers when snapping.
                return k => t.localPosition = k >= 1 ? a : a + Vector3.Scale(strength, UnityEngine.Random.insideUnitSphere) * (fadeOut ? 1 - k : 1);
            });

        public static Tween DOFade(this Image image, float endValue, float duration) =>
            To(duration, () =>
            {
                var a = image.color.a;
                return k => { var c = image.color; c.a = Lerp(a, endValue, k); image.color = c; };
            });

        public static Tween DOFade(this CanvasGroup group, float endValue, float duration) =>
            To(duration, () => { var a = group.alpha; return k => group.alpha = Lerp(a, endValue, k); });

        public static Tween DOFade(this TMP_Text text, float endValue, float duration) =>
            To(duration, () => { var a = text.alpha; return k => text.alpha = Lerp(a, endValue, k); });

        public static Tween DOAnchorPos(this RectTransform rect, Vector2 endValue, float duration) =>
            To(duration, () => { var a = rect.anchoredPosition; return k => rect.anchoredPosition = a + (endValue - a) * k; });

        public static Tween DOIntensity(this Light light, float endValue, float duration) =>
            To(duration, () => { var a = light.intensity; return k => light.intensity = Lerp(a, endValue, k); });
    }
}
