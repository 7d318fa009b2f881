// Stand-in for the Unity engine (not rebuilt): MonoBehaviour lifecycle messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static void print(object message) => Debug.Log(message);

        // Most-derived method of that name and parameter count, of any visibility, declared below MonoBehaviour.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition) { found = m; break; }
            s_methods[key] = found;
            return found;
        }

        // Engine-side call of a message; an exception is logged and recorded, as the engine does.
        internal object Call(string method, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException e) { Engine.Report(e.InnerException ?? e); return null; }
        }

        internal bool CallMessage(string method, object value)
        {
            MethodInfo m = FindMethod(GetType(), method, 1) ?? FindMethod(GetType(), method, 0);
            if (m == null) return false;
            Call(method, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
            return true;
        }

        internal void AwakeIfNeeded()
        {
            if (m_awoken) return;
            m_awoken = true;
            Call("Awake");
        }

        internal void StartIfNeeded()
        {
            if (m_started) return;
            m_started = true;
            if (Call("Start") is IEnumerator routine) StartCoroutine(routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(routine);
            co.Step();
            if (!co.done) coroutines.Add(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || m_destroyed || !gameObject.activeInHierarchy) continue;
                if (co.Ready) co.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public class YieldInstruction { }

    /// <summary>
    /// Unity's CustomYieldInstruction also implements IEnumerator; this one only declares
    /// keepWaiting, so it cannot be iterated by hand.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A running coroutine: nested IEnumerators run inside it on a stack.
    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitFor;
        double resumeAt;
        int stepFrame;
        internal bool done;

        internal Coroutine(IEnumerator routine) { stack.Push(routine); }

        internal bool Ready
        {
            get
            {
                if (Time.frameCount <= stepFrame) return false;
                switch (waitFor)
                {
                    case WaitForSeconds _: return Time.s_time >= resumeAt - 1e-7;
                    case CustomYieldInstruction c: return !c.keepWaiting;
                    case Coroutine c: return c.done;
                    default: return true;
                }
            }
        }

        internal void Step()
        {
            stepFrame = Time.frameCount;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is Coroutine c && c.done) continue;
                if (!(cur is CustomYieldInstruction) && !(cur is YieldInstruction) && cur is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = cur;
                if (cur is WaitForSeconds w) resumeAt = Time.s_time + w.seconds;
                return;
            }
        }
    }
}
