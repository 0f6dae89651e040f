// Stand-in for Unity's coroutines and yield instructions (Unity engine): StartCoroutine, the Wait* instructions, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal float m_WakeTime;
        internal int m_Frame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Progress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset { get { return m_Asset; } }
    }

    internal static class Coroutines
    {
        internal enum Phase { Fixed, Update, EndOfFrame }
        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        class Invocation { public MonoBehaviour owner; public string method; public float time; public float repeat; }
        static readonly List<Invocation> s_Invokes = new List<Invocation>();

        internal static void Reset() { s_Running.Clear(); s_Invokes.Clear(); }

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            Coroutine co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            Advance(co);
            if (!co.m_Done) s_Running.Add(co);
            return co;
        }

        public static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in s_Running.ToArray())
                if (ReferenceEquals(co.m_Owner, owner) && which(co)) { co.m_Done = true; s_Running.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            while (co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.m_Stack.Clear(); break; }
                if (!moved) { co.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_Frame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_WakeTime = Time.time + w.m_Seconds;
                return;
            }
            co.m_Done = true;
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed && Time.frameCount > co.m_Frame;
            if (phase != Phase.Update) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_WakeTime;
            if (w is Coroutine other) return other.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            return Time.frameCount > co.m_Frame;
        }

        public static void Tick(Phase phase)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done) { s_Running.Remove(co); continue; }
                if (co.m_Owner == null) { co.m_Done = true; s_Running.Remove(co); continue; }
                if (!Ready(co, phase)) continue;
                Advance(co);
                if (co.m_Done) s_Running.Remove(co);
            }
            if (phase == Phase.Update) TickInvokes();
        }

        public static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
        }
        public static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }
        public static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Exists(i => ReferenceEquals(i.owner, owner) && (method == null || i.method == method));
        }
        static void TickInvokes()
        {
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.owner == null) { s_Invokes.Remove(inv); continue; }
                if (Time.time < inv.time || !s_Invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.time += inv.repeat; else s_Invokes.Remove(inv);
                if (inv.owner.gameObject.activeInHierarchy) Messages.Call(inv.owner, inv.method, null);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            Stop(owner, c => true);
            CancelInvoke(owner, null);
        }
    }
}
