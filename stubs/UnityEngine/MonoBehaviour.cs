// Stand-in for Unity's UnityEngine.MonoBehaviour (script base: coroutines, Invoke/InvokeRepeating on scaled time) and the
// yield instructions (Coroutine, WaitForSeconds on scaled time, WaitForEndOfFrame). The messages themselves are sent by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Coroutines can only be stopped all at once here; Unity's MonoBehaviour also has
	/// StopCoroutine overloads for a single routine.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		// lifecycle state kept by Engine
		internal bool _awoken, _onEnabled, _started, _pendingStart;
		internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
		internal readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();

		public MonoBehaviour() { }

		// ---- coroutines ---------------------------------------------------------------------
		// runs the routine at once up to its first yield
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null || _destroyed) return null;
			if (!_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine);
			_coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in _coroutines) c._done = true;
			_coroutines.Clear();
		}

		// ---- Invoke -------------------------------------------------------------------------
		public void Invoke(string methodName, float time) { AddInvoke(methodName, time, -1f); }
		/// <summary>
		/// Any repeat rate is accepted in this stub; Unity throws a UnityException when repeatRate
		/// is not above 0.00001.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) { AddInvoke(methodName, time, repeatRate); }
		private void AddInvoke(string methodName, float time, float repeatRate)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			_invokes.Add(new InvokeEntry { name = methodName, method = m, due = Time._time + time, repeat = repeatRate });
		}
		public void CancelInvoke()
		{
			foreach (InvokeEntry e in _invokes) e.cancelled = true;
			_invokes.Clear();
		}
		public void CancelInvoke(string methodName)
		{
			foreach (InvokeEntry e in _invokes)
			{
				if (e.name == methodName) e.cancelled = true;
			}
			_invokes.RemoveAll(e => e.cancelled);
		}
		public bool IsInvoking(string methodName) { return _invokes.Exists(e => e.name == methodName); }
	}

	internal sealed class InvokeEntry
	{
		public string name;
		public MethodInfo method;
		public double due;
		public float repeat;
		public bool cancelled;
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// a running coroutine: a stack of enumerators (yielding an IEnumerator runs it nested)
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		internal double _resumeAt;          // WaitForSeconds
		internal Coroutine _waitFor;        // yield of another Coroutine
		internal bool _endOfFrame;          // WaitForEndOfFrame
		internal int _lastFrame = -1;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (_done || _endOfFrame != endOfFrame) return false;
			if (!endOfFrame && _lastFrame == Time.frameCount) return false;
			if (_waitFor != null && !_waitFor._done) return false;
			return Time._time >= _resumeAt;
		}

		internal void Step()
		{
			_lastFrame = Time.frameCount;
			_waitFor = null;
			_endOfFrame = false;
			_resumeAt = 0;
			while (_stack.Count > 0 && !_done)
			{
				IEnumerator e = _stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex)
				{
					Debug.LogException(ex);
					Finish();
					return;
				}
				if (_done) return; // stopped from inside
				if (!moved) { _stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator) { _stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) _resumeAt = Time._time + ((WaitForSeconds)y)._seconds;
				else if (y is Coroutine) _waitFor = (Coroutine)y;
				else if (y is WaitForEndOfFrame) _endOfFrame = true;
				return;
			}
			Finish();
		}

		private void Finish()
		{
			_done = true;
			_owner._coroutines.Remove(this);
		}
	}
}
