// Part of a headless stand-in of the Unity engine: MonoBehaviour (messages by name, coroutines, Invoke) and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame, waitStep;
		internal double waitUntil;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, enableSent;

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo c in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (c.Name == name && c.GetParameters().Length <= 1) { m = c; break; }
			return methods[(type, name)] = m;
		}
		internal bool Call(string name, object arg = null)
		{
			MethodInfo m = Method(GetType(), name);
			if (m == null) return false;
			object r = null;
			try { r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
			if (r is IEnumerator routine) StartCoroutine(routine);
			return true;
		}

		internal override void Added()
		{
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsInitOnly || f.GetValue(this) != null) continue;
				Type t = f.FieldType;
				if (t.IsArray) f.SetValue(this, Array.CreateInstance(t.GetElementType(), 0));
				else if (t == typeof(string)) f.SetValue(this, "");
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(this, Activator.CreateInstance(t));
			}
			if (go.activeInHierarchy) Activated();
		}
		internal override void Activated()
		{
			if (!awoken)
			{
				awoken = true;
				Call("Awake");
			}
			if (enabled && !enableSent && Alive(this) && go.activeInHierarchy)
			{
				enableSent = true;
				Call("OnEnable");
			}
		}
		internal override void Deactivated()
		{
			StopAllCoroutines();
			if (!enableSent) return;
			enableSent = false;
			Call("OnDisable");
		}
		internal override void EnabledChanged()
		{
			if (!go.activeInHierarchy || !awoken) return;
			if (enabled && !enableSent) { enableSent = true; Call("OnEnable"); }
			else if (!enabled && enableSent) { enableSent = false; Call("OnDisable"); }
		}
		internal override void Teardown()
		{
			StopAllCoroutines();
			CancelInvoke();
			if (awoken) Call("OnDestroy");
			destroyed = true;
		}

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Method(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Begin((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
		}
		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (!go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!"); return null; }
			Coroutine co = new Coroutine { owner = this, methodName = methodName };
			co.stack.Push(routine);
			EngineHost.coroutines.Add(co);
			EngineHost.Advance(co);
			return co;
		}
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(c => ReferenceEquals(c.owner, this) && c.methodName == methodName); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(c => ReferenceEquals(c.owner, this)); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, due = EngineHost.now + time, rate = repeatRate }); }
		public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
		public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.name == methodName); }
	}
}
