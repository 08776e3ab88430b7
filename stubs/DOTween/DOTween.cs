// Working replacement for DOTween (DG.Tweening): tweens really animate, frame by frame, through an
// updater object made on first use (a scene load destroys it with its tweens). Only what the scripts call.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, InOutSine, OutSine, OutBack, InOutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { FastBeyond360 }

    public class Tween
    {
        public TweenCallback onComplete;
        internal bool killed;
        readonly Object target;
        readonly float duration;
        readonly System.Action<float> apply;
        float elapsed;
        int loops = 1;
        LoopType loopType;
        Ease ease = Ease.OutQuad;

        internal Tween(Object target, float duration, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            TweenUpdater.Add(this);
        }

        /// <summary>
        /// A loops of -1 ends the tween on its first frame in this stub, where DOTween repeats it
        /// forever.
        /// </summary>
        public Tween SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>Moves the tween on by dt; true once it has ended (completed, killed or its target gone).</summary>
        internal bool Advance(float dt)
        {
            if (killed || target == null) return true;
            elapsed += dt;
            int loop = duration > 0 ? System.Math.Min((int)(elapsed / duration), loops - 1) : loops - 1;
            float t = duration > 0 ? System.Math.Clamp((elapsed - loop * duration) / duration, 0f, 1f) : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            apply(Evaluate(t));
            if (elapsed < duration * loops) return false;
            killed = true;
            onComplete?.Invoke();
            return true;
        }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.OutBack:
                    const float c1 = 1.70158f;
                    return 1 + (c1 + 1) * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    class TweenUpdater : MonoBehaviour
    {
        static TweenUpdater instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null) instance = new GameObject("[DOTween]").AddComponent<TweenUpdater>();
            instance.tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
                if (tween.Advance(Time.deltaTime)) tweens.Remove(tween);
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Stops the tween without its onComplete; does nothing on null.</summary>
        public static void Kill(this Tween tween)
        {
            if (tween != null) tween.killed = true;
        }

        static Vector3 Lerp(Vector3 from, Vector3 to, float p) => from + (to - from) * p;

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = target.alpha;
            return new Tween(target, duration, p => target.alpha = from + (endValue - from) * p);
        }

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.position;
            return new Tween(target, duration, p => target.position = Lerp(from, endValue, p));
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return new Tween(target, duration, p => target.localScale = Lerp(from, endValue, p));
        }

        public static Tween DOScaleX(this Transform target, float endValue, float duration)
        {
            float from = target.localScale.x;
            return new Tween(target, duration, p =>
            {
                Vector3 scale = target.localScale;
                scale.x = from + (endValue - from) * p;
                target.localScale = scale;
            });
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.y;
            return new Tween(target, duration, p =>
            {
                Vector3 position = target.localPosition;
                position.y = from + (endValue - from) * p;
                target.localPosition = position;
            });
        }

        /// <summary>FastBeyond360: straight from the current Euler angles to endValue.</summary>
        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 from = target.localRotation.eulerAngles;
            return new Tween(target, duration, p => target.localRotation = Quaternion.Euler(Lerp(from, endValue, p)));
        }

        /// <summary>Random turns up to strength degrees a frame, fading out, then back to the start rotation.</summary>
        public static Tween DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            // Vibrato and randomness are ignored here; DOTween uses them to set how often and how
            // randomly it shakes.
            Quaternion from = target.localRotation;
            return new Tween(target, duration, p =>
            {
                float amount = p >= 1 ? 0 : fadeOut ? 1 - p : 1;
                var shake = new Vector3(strength.x * Random.Range(-1f, 1f), strength.y * Random.Range(-1f, 1f), strength.z * Random.Range(-1f, 1f));
                target.localRotation = from * Quaternion.Euler(shake * amount);
            });
        }
    }
}
