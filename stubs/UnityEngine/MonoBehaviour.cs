// Stand-in for UnityEngine.MonoBehaviour and the yield instructions: Invoke and coroutines run on the engine's frame loop.
using System.Collections;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        public void Invoke(string method, float delay) { Engine.AddInvoke(this, method, delay); }
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int lastStep;
    }
    public class AsyncOperation : YieldInstruction { }
}
