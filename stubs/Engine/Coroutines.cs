// Stand-in for Unity's engine (coroutines and yield instructions), written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// Yielding one of these resumes on the next frame here, like any plain object, whereas Unity
	/// waits until the operation is done.
	/// </summary>
	public class AsyncOperation : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame, eofTicket;
		internal double waitUntil;
		internal bool done;
	}

	// Runs coroutines: null or any object = next frame, WaitForSeconds = game time, WaitForEndOfFrame = end of
	// the frame, WWW = until isDone, Coroutine = until it ends, nested IEnumerator = run until it ends.
	static class Coroutines
	{
		internal static readonly List<Coroutine> all = new List<Coroutine>();
		internal static int eofEpoch;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("Coroutine couldn't be started: routine is null"); return null; }
			if (owner.destroyed || owner.gameObject is null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			all.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in all.ToArray())
				if (which(c)) c.done = true;
			all.RemoveAll(c => c.done);
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				c.wait = y;
				c.waitFrame = Time.frameCount;
				c.eofTicket = eofEpoch;
				if (y is WaitForSeconds w) c.waitUntil = Time.exactTime + w.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.wait is WaitForEndOfFrame) return endOfFrame && c.eofTicket < eofEpoch;
			if (endOfFrame || Time.frameCount <= c.waitFrame) return false;
			if (c.wait is WaitForSeconds) return Time.exactTime >= c.waitUntil - 1e-5;
			if (c.wait is WWW www) return www.isDone;
			if (c.wait is Coroutine other) return other.done;
			return true;
		}

		internal static void Step(bool endOfFrame)
		{
			if (endOfFrame) eofEpoch++;
			foreach (Coroutine c in all.ToArray())
				if (!c.done && Ready(c, endOfFrame)) Advance(c);
			all.RemoveAll(c => c.done);
		}
	}
}
