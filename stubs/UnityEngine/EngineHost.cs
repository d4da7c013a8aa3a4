// Part of a headless stand-in of the Unity engine: the frame loop a host drives (time, physics, messages, coroutines, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Drives the engine one fixed-length frame per Frame call. Each frame advances Time, starts
	/// pending behaviours, sends FixedUpdate, Update and LateUpdate, resumes coroutines at their
	/// wait points, fires Invoke calls and carries out due Destroy calls. Run repeats Frame, and
	/// Reset clears all scene state.
	/// </summary>
	public static class EngineHost
	{
		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string name;
			internal double due;
			internal float rate;
		}
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static double now;
		internal static int physicsSteps;

		public static void Frame()
		{
			// Every frame lasts exactly fixedDeltaTime times timeScale and runs at most one
			// FixedUpdate and physics step, whereas Unity frames vary in length and may run
			// several fixed steps; realtimeSinceStartup also advances by that fixed amount, not by
			// wall-clock time.
			float dt = Time.fixedDeltaTime * Time.timeScale;
			now += dt;
			Time.time = (float)now;
			Time.deltaTime = dt;
			Time.realtimeSinceStartup += Time.fixedDeltaTime;
			Time.frameCount++;
			Input.BeginFrame();
			StartPending();
			if (dt > 0)
			{
				Time.fixedTime = (float)now;
				Broadcast("FixedUpdate");
				Physics.Step(dt);
				physicsSteps++;
				Resume(c => c.wait is WaitForFixedUpdate && physicsSteps > c.waitStep);
			}
			StartPending();
			Broadcast("Update");
			Resume(c => c.wait is WaitForSeconds ? now >= c.waitUntil - 1E-05 && Time.frameCount > c.waitFrame
				: c.wait is WWW w ? w.isDone : c.wait is Coroutine sub ? sub.done
				: !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame) && Time.frameCount > c.waitFrame);
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.due > now + 1E-05 || !invokes.Contains(i)) continue;
				if (i.rate > 0) i.due += i.rate;
				else invokes.Remove(i);
				if (!i.owner.Call(i.name)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
			Broadcast("LateUpdate");
			Resume(c => c.wait is WaitForEndOfFrame);
			Input.EndFrame();
			for (List<KeyValuePair<Object, double>> due = Due(); due.Count > 0; due = Due())
				foreach (KeyValuePair<Object, double> p in due) Object.DestroyImmediate(p.Key);
		}
		static List<KeyValuePair<Object, double>> Due()
		{
			List<KeyValuePair<Object, double>> due = pendingDestroys.FindAll(p => p.Value <= now + 1E-05);
			pendingDestroys.RemoveAll(p => p.Value <= now + 1E-05);
			return due;
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (Object.Alive(go) && ReferenceEquals(go.transform.parentT, null)) Object.DestroyImmediate(go);
			objects.Clear();
			pendingDestroys.Clear();
			coroutines.Clear();
			invokes.Clear();
			Physics.contacts.Clear();
			Resources.catalogue.Clear();
			Input.Clear();
			Application.openedURLs.Clear();
			now = 0;
			physicsSteps = 0;
			Time.time = Time.deltaTime = Time.fixedTime = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
		}

		internal static void RemoveRef<T>(List<T> list, T item)
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		static List<MonoBehaviour> Behaviours(bool startedOnly)
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && mb.enabled && mb.started == startedOnly) list.Add(mb);
			return list;
		}
		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in Behaviours(true))
				if (Object.Alive(mb) && mb.enabled && mb.go.activeInHierarchy) mb.Call(message);
		}
		static void StartPending()
		{
			for (List<MonoBehaviour> list = Behaviours(false); list.Count > 0; list = Behaviours(false))
				foreach (MonoBehaviour mb in list)
				{
					if (!Object.Alive(mb) || mb.started || !mb.enabled || !mb.go.activeInHierarchy) continue;
					mb.started = true;
					mb.Call("Start");
				}
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (Object.Alive(c) && go.activeInHierarchy) c.Activated();
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
			foreach (Component c in go.components.ToArray()) c.Deactivated();
		}

		internal static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count > 0) continue;
					Finish(co);
					foreach (Coroutine waiter in coroutines.ToArray())
						if (waiter.wait == co) { waiter.wait = null; Advance(waiter); }
					return;
				}
				object y = e.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.waitFrame = Time.frameCount;
				co.waitStep = physicsSteps;
				if (y is WaitForSeconds s) co.waitUntil = now + s.seconds;
				return;
			}
		}
		static void Finish(Coroutine co)
		{
			co.done = true;
			RemoveRef(coroutines, co);
		}
		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines.FindAll(match)) Finish(co);
		}
		static void Resume(Predicate<Coroutine> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.done && ready(co)) Advance(co);
		}
	}
}
