// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions (no engine on this machine).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// Resumes the coroutine once this much game time has passed (follows Time.timeScale).
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// A running coroutine. It moves on each frame until its IEnumerator ends or it is stopped;
	/// what it yields decides when it moves on next.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		object waitingFor;
		int yieldFrame;
		double resumeTime;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		internal bool Ready
		{
			get {
				if (done || Time.frameCount <= yieldFrame)
					return false;
				if (waitingFor is WaitForSeconds)
					return Time.now + EngineHost.TimeEpsilon >= resumeTime;
				if (waitingFor is Coroutine)
					return ((Coroutine)waitingFor).done;
				if (waitingFor is AsyncOperation)
					return ((AsyncOperation)waitingFor).isDone;
				if (waitingFor is WWW)
					return ((WWW)waitingFor).isDone;
				return true;
			}
		}

		/// Runs the routine up to its next yield.
		internal void Advance ()
		{
			bool more;
			try {
				more = routine.MoveNext();
			}
			catch (Exception e) {
				done = true;
				EngineHost.ReportScriptException(e);
				return;
			}
			if (!more) {
				done = true;
				return;
			}
			waitingFor = routine.Current;
			yieldFrame = Time.frameCount;
			WaitForSeconds wait = waitingFor as WaitForSeconds;
			if (wait != null)
				resumeTime = Time.now + wait.seconds;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		/// OnEnable has been sent and OnDisable not yet: the script takes part in the frame loop.
		internal bool live;

		public void Invoke (string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			EngineHost.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke ()
		{
			EngineHost.invokes.RemoveAll(i => i.target == this);
		}

		public void CancelInvoke (string methodName)
		{
			EngineHost.invokes.RemoveAll(i => i.target == this && i.method == methodName);
		}

		public bool IsInvoking ()
		{
			return EngineHost.invokes.Exists(i => i.target == this);
		}

		public bool IsInvoking (string methodName)
		{
			return EngineHost.invokes.Exists(i => i.target == this && i.method == methodName);
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Begin(routine, null);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// Starts the IEnumerator method of that name (passing value if it takes a parameter).
		public Coroutine StartCoroutine (string methodName, object value)
		{
			MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			IEnumerator routine;
			try {
				routine = (IEnumerator)m.Invoke(this, args);
			}
			catch (TargetInvocationException e) {
				EngineHost.ReportScriptException(e.InnerException);
				return null;
			}
			return Begin(routine, methodName);
		}

		Coroutine Begin (IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!gameObject.inScene || !gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			EngineHost.coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopCoroutine (string methodName)
		{
			foreach (Coroutine c in EngineHost.coroutines)
				if (c.owner == this && c.methodName == methodName)
					c.done = true;
		}

		public void StopCoroutine (IEnumerator routine)
		{
			foreach (Coroutine c in EngineHost.coroutines)
				if (c.owner == this && c.routine == routine)
					c.done = true;
		}

		public void StopCoroutine (Coroutine routine)
		{
			if (routine != null && routine.owner == this)
				routine.done = true;
		}

		public void StopAllCoroutines ()
		{
			foreach (Coroutine c in EngineHost.coroutines)
				if (c.owner == this)
					c.done = true;
		}

		public static void print (object message)
		{
			Debug.Log(message);
		}
	}
}
