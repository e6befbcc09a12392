// Stand-in for UnityEngine.MonoBehaviour: coroutines, Invoke and print on top of Behaviour.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineRunner.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Lifecycle.FindMessage(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)Lifecycle.Invoke(this, m, m.GetParameters().Length == 0 ? null : new[] { value });
            return routine == null ? null : CoroutineRunner.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.Stop(this, c => c.m_Routine == routine);

        public void StopCoroutine(Coroutine routine) => CoroutineRunner.Stop(this, c => c == routine);

        public void StopCoroutine(string methodName) => CoroutineRunner.Stop(this, c => c.m_Name == methodName);

        public void StopAllCoroutines() => CoroutineRunner.Stop(this, c => true);

        public void Invoke(string methodName, float time)
        {
            if (Lifecycle.Find(GetType(), methodName) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            EngineLoop.QueueInvoke(this, methodName, time);
        }

        public static void print(object message) => Debug.Log(message);
    }
}
