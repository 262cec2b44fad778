// Stand-in for UnityEngine coroutines (Coroutine, YieldInstruction, WaitForSeconds, AsyncOperation); not the real library.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A scene load (Application.LoadLevelAsync) or an unload; done when the engine has carried it out.</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		internal int requestFrame;
		bool done;
		float prog;

		public bool isDone { get { return done; } }
		public float progress { get { return prog; } internal set { prog = value; } }
		public bool allowSceneActivation { get; set; } = true;

		internal void Finish() { done = true; prog = 1f; }
		internal override bool keepWaiting { get { return !done; } }
	}

	/// <summary>
	/// A running coroutine. Resumed by Engine.Frame after Update, when what it yielded is over:
	/// null/other (next frame), WaitForSeconds (scaled time), IEnumerator (runs nested to its end),
	/// Coroutine (until it ends), AsyncOperation/WWW (until isDone).
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal bool done;
		int readyFrame;
		float resumeTime;
		Coroutine child;
		YieldInstruction waitOn;

		Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			this.owner = owner; this.routine = routine; this.methodName = methodName;
		}

		internal override bool keepWaiting { get { return !done; } }

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string methodName) {
			if (routine == null) {
				Engine.Log("[engine] StartCoroutine on " + mb.GetType().Name + ": the routine is null");
				return null;
			}
			if (!mb.gameObject.activeInHierarchy) {
				Engine.Log("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(mb, routine, methodName);
			running.Add(co);
			co.Step();
			return co;
		}

		internal static Coroutine StartByName(MonoBehaviour mb, string methodName, bool hasArg, object arg) {
			var m = hasArg ? Messages.PickFor(mb.GetType(), methodName, arg) : Messages.Pick(mb.GetType(), methodName, 0);
			if (m == null) {
				Engine.Log("Coroutine '" + methodName + "' couldn't be started! (" + mb.GetType().Name + " has no such method)");
				return null;
			}
			var result = Messages.Call(mb, m, hasArg ? new[] { arg } : new object[0]);
			return result is IEnumerator e ? Start(mb, e, methodName) : null;
		}

		internal static void StopByName(MonoBehaviour mb, string methodName) {
			if (Messages.All(mb.GetType(), methodName).Length == 0)
				Engine.Log("[engine] StopCoroutine: " + mb.GetType().Name + " has no method '" + methodName + "'");
			Stop(mb, c => c.methodName == methodName);
		}

		internal static void Stop(MonoBehaviour mb, Predicate<Coroutine> match) {
			foreach (var c in running) if (c.owner == (object)mb && !c.done && match(c)) c.done = true;
		}

		internal static void StopOwner(MonoBehaviour mb) { Stop(mb, c => true); }

		internal static void Clear() { running.Clear(); }

		/// <summary>Resumes every coroutine whose wait is over (once each per frame).</summary>
		internal static void RunAll() {
			foreach (var c in running.ToArray())
				if (!c.done && c.Ready()) c.Step();
			running.RemoveAll(c => c.done);
		}

		bool Ready() {
			if (Time.frameCount < readyFrame) return false;
			if (child != null) return child.done;
			if (waitOn != null) return waitOn is WaitForSeconds ? Time.time >= resumeTime : !waitOn.keepWaiting;
			return true;
		}

		void Step() {
			object current;
			try {
				if (!routine.MoveNext()) { done = true; return; }
				current = routine.Current;
			} catch (Exception ex) {
				Engine.LogException(ex);
				done = true;
				return;
			}
			readyFrame = Time.frameCount + 1;
			child = null;
			waitOn = current as YieldInstruction;
			if (current is WaitForSeconds w) resumeTime = Time.time + w.seconds;
			else if (current is Coroutine c) child = c;
			else if (current is IEnumerator e) {
				child = new Coroutine(owner, e, null);
				running.Add(child);
				child.Step();
			}
		}
	}
}
