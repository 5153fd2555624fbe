// Stand-in for DOTween (DG.Tweening): fades and colour tweens that a hidden updater object runs on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public delegate void TweenCallback();

    /// <summary>
    /// After its delay the value moves from what it is then to the end value over the duration; then OnComplete runs once.
    /// </summary>
    public class Tween {
        private static readonly List<Tween> running = new List<Tween>();
        private readonly Component target;
        private readonly Func<Action<float>> begin;
        private readonly float duration;
        private float delay, elapsed;
        private Action<float> step;
        private TweenCallback complete;

        internal Tween(Component target, float duration, Func<Action<float>> begin) {
            if(Updater.instance == null) {
                Updater.instance = new GameObject("[DOTween]").AddComponent<Updater>();
            }
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            running.Add(this);
        }

        public Tween SetDelay(float delay) {
            this.delay = delay;
            return this;
        }

        public Tween OnComplete(TweenCallback action) {
            this.complete = action;
            return this;
        }

        internal static void Kill(Component target) {
            running.RemoveAll(tween => tween.target == target);
        }

        private class Updater : MonoBehaviour {
            internal static Updater instance;

            private void Update() {
                foreach(var tween in running.ToArray()) {
                    if(running.Contains(tween) && tween.Advance(Time.deltaTime)) {
                        running.Remove(tween);
                        tween.complete?.Invoke();
                    }
                }
            }
        }

        private bool Advance(float deltaTime) {
            this.elapsed += deltaTime;
            if(this.elapsed < this.delay) {
                return false;
            }
            this.step ??= this.begin();
            // Progress is linear in elapsed time here, while DOTween's default ease is OutQuad, so
            // its values in between run ahead of these. For example, a 1 s fade from 0 to 1 is at
            // 0.5 here after 0.5 s but at 0.75 in DOTween. The end value is the same.
            var progress = this.duration <= 0.0f ? 1.0f : Math.Min((this.elapsed - this.delay) / this.duration, 1.0f);
            this.step(progress);
            return progress >= 1.0f;
        }
    }

    public static class ShortcutExtensions {
        public static Tween DOFade(this CanvasGroup target, float endValue, float duration) {
            return new Tween(target, duration, () => {
                var from = target.alpha;
                return progress => target.alpha = Mathf.Lerp(from, endValue, progress);
            });
        }

        public static Tween DOFade(this Text target, float endValue, float duration) {
            return new Tween(target, duration, Fade(() => target.color, color => target.color = color, endValue));
        }

        public static Tween DOFade(this Image target, float endValue, float duration) {
            return new Tween(target, duration, Fade(() => target.color, color => target.color = color, endValue));
        }

        public static Tween DOColor(this Text target, Color endValue, float duration) {
            return new Tween(target, duration, () => {
                var from = target.color;
                return progress => target.color = new Color(Mathf.Lerp(from.r, endValue.r, progress), Mathf.Lerp(from.g, endValue.g, progress), Mathf.Lerp(from.b, endValue.b, progress), Mathf.Lerp(from.a, endValue.a, progress));
            });
        }

        /// <summary>
        /// Stops the target's tweens without completing them.
        /// </summary>
        public static void DOKill(this Component target) {
            Tween.Kill(target);
        }

        /// <summary>
        /// Only the alpha moves; the colour is read anew each frame, so a colour tween alongside keeps its own part.
        /// </summary>
        private static Func<Action<float>> Fade(Func<Color> get, Action<Color> set, float endValue) {
            return () => {
                var from = get().a;
                return progress => {
                    var color = get();
                    color.a = Mathf.Lerp(from, endValue, progress);
                    set(color);
                };
            };
        }
    }
}
