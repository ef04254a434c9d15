// Stand-in for DOTween (DG.Tweening): DOScale with loops (Restart, Yoyo) and DOKill, run by a small component each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
    public enum LoopType { Restart, Yoyo }

    public class Tweener {
        internal Transform target;
        internal Vector3 start, end;
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool killed;

        // Moves the tween on by dt seconds; false once it has ended.
        internal bool Step(float dt) {
            if (killed || target == null) return false;
            elapsed += dt;
            int cycle = (int)(elapsed / duration);
            bool ended = loops >= 0 && cycle >= loops;
            float t = ended ? 1 : (elapsed - cycle * duration) / duration;
            bool backwards = loopType == LoopType.Yoyo && (ended ? (loops - 1) % 2 == 1 : cycle % 2 == 1);
            target.localScale = Vector3.Lerp(start, end, backwards ? 1 - t : t);
            return !ended;
        }
    }

    public class DOTweenRunner : MonoBehaviour {
        internal readonly List<Tweener> tweens = new List<Tweener>();
        void Update() {
            foreach (Tweener t in tweens.ToArray()) if (!t.Step(Time.deltaTime)) tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) {
            Tweener t = new Tweener { target = target, start = target.localScale, end = endValue, duration = duration };
            // Unlike DOTween, whose global manager runs tweens on any object, this stub needs a
            // DOTweenRunner already on the target's object, and it eases linearly rather than with
            // DOTween's default OutQuad.
            target.gameObject.GetComponent<DOTweenRunner>().tweens.Add(t);
            return t;
        }
        public static int DOKill(this Transform target) {
            DOTweenRunner runner = (DOTweenRunner)target.gameObject.FindComponent(typeof(DOTweenRunner));
            if (runner == null) return 0;
            int n = runner.tweens.Count;
            foreach (Tweener t in runner.tweens) t.killed = true;
            runner.tweens.Clear();
            return n;
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tweener {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }
}
