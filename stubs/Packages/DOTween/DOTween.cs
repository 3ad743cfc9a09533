// Stand-in for DOTween (DG.Tweening): tweens, sequences and their settings. Tweens interpolate on the Unity
// stand-in's clock: a hidden runner advances every live tween by Time.deltaTime each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCirc, InBack, OutBack }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal Object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool started, completed, killed;

        internal bool TargetGone => !(target is null) && target == null;

        // Puts the tween at the given time after its delay: captures its start values on the first call,
        // applies the eased value, and calls onComplete once the end is reached.
        internal void Goto(float time)
        {
            if (killed || TargetGone) return;
            if (!started) { started = true; Startup(); }
            float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
            Apply(Easing.Evaluate(ease, t));
            if (t < 1f || completed) return;
            completed = true;
            onComplete?.Invoke();
        }

        internal abstract void Startup();
        internal abstract void Apply(float progress);
    }

    // A tween of one value: setup captures the start value when the tween starts and returns the setter of the eased progress.
    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override void Startup() => apply = setup();
        internal override void Apply(float progress) => apply(progress);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            TweenRunner.live.Remove(t);
            items.Add((duration, t));
            duration += t.delay + t.duration;
            return this;
        }

        // Tweens play from their creation (DOTween's autoplay) and nothing here pauses them.
        public Sequence Play() => this;

        internal override void Startup() { }

        internal override void Apply(float progress)
        {
            float time = progress * duration;
            foreach (var (at, tween) in items)
                if (time >= at + tween.delay || tween.started) tween.Goto(Mathf.Max(0f, time - at - tween.delay));
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => TweenRunner.Play(new Sequence());
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t == null) return;
            t.killed = true;
            TweenRunner.live.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float duration, Func<Action<float>> setup) => TweenRunner.Play(new Tweener(target, duration, setup));

        static float Lerp(float a, float b, float p, bool snapping = false)
        {
            float v = a + (b - a) * p;
            return snapping ? Mathf.Round(v) : v;
        }

        static Color Lerp(Color a, Color b, float p) => new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
            => To(t, duration, () => { Vector3 from = t.position; return p => t.position = Vector3.LerpUnclamped(from, endValue, p); });

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
            => To(t, duration, () =>
            {
                float from = t.position.y;
                return p => { Vector3 v = t.position; v.y = Lerp(from, endValue, p); t.position = v; };
            });

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
            => To(t, duration, () => { Vector3 from = t.localPosition; return p => t.localPosition = Vector3.LerpUnclamped(from, endValue, p); });

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) => LocalAxis(t, 0, endValue, duration, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) => LocalAxis(t, 1, endValue, duration, snapping);
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false) => LocalAxis(t, 2, endValue, duration, snapping);

        static Tweener LocalAxis(Transform t, int axis, float endValue, float duration, bool snapping)
            => To(t, duration, () =>
            {
                float from = t.localPosition[axis];
                return p => { Vector3 v = t.localPosition; v[axis] = Lerp(from, endValue, p, snapping); t.localPosition = v; };
            });

        // RotateMode.Fast: the shortest way round to the end rotation.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) => t.DORotateQuaternion(Quaternion.Euler(endValue), duration);

        /// <summary>
        /// The mode argument is ignored in this stub, while DOTween uses it to choose how the
        /// rotation is reached; Fast, DOTween's default, is the only mode defined here.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => t.DOLocalRotateQuaternion(Quaternion.Euler(endValue), duration);

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
            => To(t, duration, () => { Quaternion from = t.rotation; return p => t.rotation = Quaternion.SlerpUnclamped(from, endValue, p); });

        public static Tweener DOLocalRotateQuaternion(this Transform t, Quaternion endValue, float duration)
            => To(t, duration, () => { Quaternion from = t.localRotation; return p => t.localRotation = Quaternion.SlerpUnclamped(from, endValue, p); });

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => To(t, duration, () => { Vector3 from = t.localScale; return p => t.localScale = Vector3.LerpUnclamped(from, endValue, p); });

        // Moves straight to the end point while hopping numJumps times, each hop jumpPower high.
        public static Sequence DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Mathf.Max(1, numJumps);
            Tweener move = To(t, duration, () =>
            {
                Vector3 from = t.position;
                return p =>
                {
                    float hop = p * jumps % 1f;
                    t.position = Vector3.LerpUnclamped(from, endValue, p) + Vector3.up * (jumpPower * 4f * hop * (1f - hop));
                };
            }).SetEase(Ease.Linear);
            return DOTween.Sequence().Append(move);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration)
            => To(t, duration, () => { Vector2 from = t.anchoredPosition; return p => t.anchoredPosition = Vector2.LerpUnclamped(from, endValue, p); });

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration)
            => To(t, duration, () =>
            {
                float from = t.anchoredPosition.y;
                return p => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Lerp(from, endValue, p));
            });

        public static Tweener DOColor(this UnityEngine.UI.Graphic target, Color endValue, float duration)
            => To(target, duration, () => { Color from = target.color; return p => target.color = Lerp(from, endValue, p); });

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
            => To(target, duration, () => { Color from = target.color; return p => target.color = Lerp(from, endValue, p); });

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
            => To(target, duration, () => { Color from = target.GetColor(property); return p => target.SetColor(property, Lerp(from, endValue, p)); });

        public static Tweener DOIntensity(this Light target, float endValue, float duration)
            => To(target, duration, () => { float from = target.intensity; return p => target.intensity = Lerp(from, endValue, p); });

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
            => To(target, duration, () => { float from = target.volume; return p => target.volume = Lerp(from, endValue, p); });

        // Kills every live tween of the target; returns how many.
        public static int DOKill(this Component target)
        {
            List<Tween> mine = TweenRunner.live.FindAll(t => ReferenceEquals(t.target, target));
            foreach (Tween t in mine) t.Kill();
            return mine.Count;
        }
    }

    static class Easing
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.InBack: return t * t * ((Back + 1f) * t - Back);
                case Ease.OutBack: { float u = t - 1f; return 1f + u * u * ((Back + 1f) * u + Back); }
                default: return t;
            }
        }
    }

    // The hidden object that runs the live tweens each frame; it lives across scene loads.
    sealed class TweenRunner : MonoBehaviour
    {
        internal static readonly List<Tween> live = new List<Tween>();
        static TweenRunner instance;

        static TweenRunner() => Engine.OnReset += () => { live.Clear(); instance = null; };

        internal static T Play<T>(T tween) where T : Tween
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]") { hideFlags = HideFlags.HideAndDontSave };
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            live.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween t in live.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone) { t.Kill(); continue; }
                t.elapsed += Time.deltaTime;
                if (t.elapsed < t.delay) continue;
                if (t.duration > 0f && t.elapsed - t.delay < t.duration) { t.Goto(t.elapsed - t.delay); continue; }
                live.Remove(t);
                t.Goto(t.duration);
            }
        }
    }
}

namespace DG.Tweening.Core { internal static class NamespaceMarker { } }
