// Stand-in for UnityEngine's coroutine and yield types (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal string m_method;
		internal List<IEnumerator> m_stack = new List<IEnumerator>();
		internal object m_wait;      // what the top of the stack waits on
		internal float m_until;      // game time for WaitForSeconds
		internal bool m_done;
		internal int m_frame;        // frame of the last step: a yield resumes in a later frame

		internal void Stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
		}

		// Is the coroutine free to run its next step now (endOfFrame: the end-of-frame pass)?
		internal bool Ready(bool endOfFrame)
		{
			object w = m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || m_frame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= m_until;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is WWW) return ((WWW)w).isDone;
			return true;
		}

		// Runs until the next yield that waits (nested IEnumerators run at once, as in the engine).
		internal void Step()
		{
			m_frame = Time.frameCount;
			while (!m_done && m_stack.Count > 0) {
				IEnumerator top = m_stack[m_stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e) { Debug.LogException(e); Stop(); return; }
				if (m_done) return;
				if (!more) { m_stack.RemoveAt(m_stack.Count - 1); m_wait = null; continue; }
				object y = top.Current;
				if (y is IEnumerator) { m_stack.Add((IEnumerator)y); continue; }
				m_wait = y;
				if (y is WaitForSeconds) m_until = Time.time + ((WaitForSeconds)y).m_seconds;
				return;
			}
			if (!m_done) Stop();
		}
	}
}
