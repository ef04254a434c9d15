// Stand-in for UnityEngine.MonoBehaviour and the yield instructions: Invoke and coroutines run on the engine's frame loop.
using System.Collections;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        public void Invoke(string method, float delay) { Engine.AddInvoke(this, method, delay); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string method) { Engine.CancelInvoke(this, method); }
        public bool IsInvoking(string method) { return Engine.IsInvoking(this, method); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string method) { return StartCoroutine((IEnumerator)Engine.Call(this, method)); }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int lastStep;
        internal float resumeAt;
        internal Coroutine waitFor;
    }
    public class AsyncOperation : YieldInstruction {
        public bool isDone = true;
        public float progress = 1;
        public bool allowSceneActivation = true;
    }
}
