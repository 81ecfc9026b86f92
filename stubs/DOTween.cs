// A small working replacement of the DOTween members that the scripts call: DOScale tweens a
// transform's localScale from its value at the start to the target, over seconds of game time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear }

    public class Tweener
    {
        static readonly List<Tweener> running = new List<Tweener>();
        readonly Transform target;
        readonly Vector3 from, to;
        readonly float duration;
        float elapsed;

        internal Tweener(Transform target, Vector3 to, float duration)
        {
            this.target = target;
            from = target.localScale;
            this.to = to;
            this.duration = duration;
            running.Add(this);
        }

        // Linear is the one ease here, and every tween follows it.
        public Tweener SetEase(Ease ease) => this;

        internal static void AdvanceAll(float deltaTime)
        {
            foreach (Tweener tween in running.ToList())
            {
                tween.elapsed += deltaTime;
                float done = tween.duration > 0 ? System.Math.Min(tween.elapsed / tween.duration, 1) : 1;
                if (tween.target != null) tween.target.localScale = tween.from + (tween.to - tween.from) * done;
                if (done >= 1 || tween.target == null) running.Remove(tween);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => new Tweener(target, endValue, duration);
    }
}
