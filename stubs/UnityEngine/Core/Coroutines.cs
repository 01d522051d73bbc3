// Stand-in for UnityEngine's coroutine types: Coroutine, the yield instructions and AsyncOperation.
// The player loop (PlayerLoop.cs) resumes coroutines according to what they yielded.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Yielding one of these (or any IEnumerator) runs it as a nested routine: it is polled once a frame until MoveNext is false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_Until;
        public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < m_Until - 1e-5f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Async, Routine }
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        internal readonly string m_Name;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal Wait m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal object m_WaitOn;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string name)
        {
            m_Owner = owner; m_Root = root; m_Name = name;
            m_Stack.Push(root);
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;
        Action<AsyncOperation> m_Completed;

        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Progress; } }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed { add { if (m_Done) value(this); else m_Completed += value; } remove { m_Completed -= value; } }

        internal void Complete()
        {
            if (m_Done) return;
            m_Done = true;
            m_Progress = 1f;
            var c = m_Completed; m_Completed = null;
            if (c == null) return;
            try { c(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
