// Stand-in for Unity's UnityEngine.MonoBehaviour: coroutines and Invoke; lifecycle messages are called by EngineLoop (headless, for this game's scripts).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enabledCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }

        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutines(this, c => c == routine); }

        public void StopCoroutine(IEnumerator routine) { EngineLoop.StopCoroutines(this, c => routine != null && c.routine == routine); }

        public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

        /// <summary>
        /// Unity also offers InvokeRepeating; this stub has only the one-shot Invoke.
        /// </summary>
        public void Invoke(string methodName, float time) { EngineLoop.AddInvoke(this, methodName, time); }

        public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }

        public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
    }
}
