// Stand-in for the engine's MonoBehaviour and coroutines (StartCoroutine by IEnumerator or by name,
// StopCoroutine by name, WaitForSeconds in scaled time).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [System.NonSerialized] internal bool awoken;
        [System.NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A name with no matching method leaves m null, so this throws, whereas Unity logs an
            // error and starts nothing.
            return EngineHost.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            EngineHost.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName);
        }

    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal float resumeAt;
        internal int resumeFrame;
        internal Coroutine waitFor;
    }
}
