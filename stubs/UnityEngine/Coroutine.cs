// Stand-in for the Unity engine's API: Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Routine, Async }

		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal bool m_Done;
		internal Wait m_Wait;
		// The first frame the routine may go on in.
		internal int m_ResumeFrame;
		internal double m_ResumeTime;
		internal Coroutine m_WaitFor;
		internal AsyncOperation m_Async;
		private List<Coroutine> m_Waiters;

		private Coroutine()
		{
		}

		// Runs the routine up to its first yield, then leaves it to PlayerLoop.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine();
			c.m_Owner = owner;
			c.m_Routine = routine;
			if (owner.m_Coroutines == null) owner.m_Coroutines = new List<Coroutine>();
			else owner.m_Coroutines.RemoveAll(x => x.m_Done);
			owner.m_Coroutines.Add(c);
			PlayerLoop.coroutines.Add(c);
			c.Step();
			return c;
		}

		// Done, or made done now that its owner is destroyed.
		private bool Ended()
		{
			if (m_Owner.m_Destroyed) m_Done = true;
			return m_Done;
		}

		internal void Step()
		{
			if (Ended()) return;
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (m_Done) return;
			if (!more)
			{
				m_Done = true;
				if (m_Waiters != null)
					foreach (Coroutine w in m_Waiters.ToArray())
						if (!w.m_Done && w.m_Wait == Wait.Routine && w.m_WaitFor == this) w.Step();
				return;
			}
			object y = m_Routine.Current;
			int frame = Time.frameCount;
			m_ResumeFrame = frame + 1;
			m_WaitFor = null;
			m_Async = null;
			if (y is WaitForSeconds)
			{
				m_Wait = Wait.Seconds;
				m_ResumeTime = Time.s_Time + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				m_Wait = Wait.EndOfFrame;
				if (!PlayerLoop.inEndOfFrame) m_ResumeFrame = frame;
			}
			else if (y is AsyncOperation)
			{
				m_Wait = Wait.Async;
				m_Async = (AsyncOperation)y;
			}
			else if (y is Coroutine || y is IEnumerator)
			{
				Coroutine child = y as Coroutine ?? Start(m_Owner, (IEnumerator)y);
				if (child.m_Done)
				{
					m_Wait = Wait.Frame;
					return;
				}
				m_Wait = Wait.Routine;
				m_WaitFor = child;
				if (child.m_Waiters == null) child.m_Waiters = new List<Coroutine>();
				child.m_Waiters.Add(this);
			}
			else
			{
				// Anything else, WaitForFixedUpdate included, waits one frame here. Unity resumes
				// WaitForFixedUpdate after the next physics step.
				m_Wait = Wait.Frame;
			}
		}

		// Called by PlayerLoop after Update (endOfFrame false) and at the end of the frame (true).
		internal void Poll(bool endOfFrame)
		{
			if (Ended()) return;
			if (Time.frameCount < m_ResumeFrame) return;
			if (endOfFrame != (m_Wait == Wait.EndOfFrame)) return;
			switch (m_Wait)
			{
				case Wait.Seconds:
					if (Time.s_Time < m_ResumeTime) return;
					break;
				case Wait.Routine:
					if (!m_WaitFor.m_Done) return;
					break;
				case Wait.Async:
					if (!m_Async.isDone) return;
					break;
			}
			Step();
		}
	}
}
