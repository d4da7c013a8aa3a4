// Part of a headless stand-in of the Unity engine: the base Object (fake null, Destroy, Instantiate as a deep copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (Object)o; }
		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object exists) { return Alive(exists); }
		public static bool operator ==(Object a, Object b)
		{
			bool aa = Alive(a), ba = Alive(b);
			return aa && ba ? ReferenceEquals(a, b) : aa == ba;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineHost.pendingDestroys.Add(new KeyValuePair<Object, double>(obj, EngineHost.now + t)); }
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) obj.DestroyNow(); }
		internal virtual void DestroyNow() { destroyed = true; }
		internal virtual Object CloneAsset() { return (Object)MemberwiseClone(); }

		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject ?? (original is Component oc ? oc.gameObject : null);
			if (ReferenceEquals(src, null))
			{
				Object asset = original.CloneAsset();
				asset.m_Name = original.m_Name + "(Clone)";
				return asset;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			Shell(src, map, made);
			foreach (KeyValuePair<object, object> kv in map) CopyFields(kv.Key, kv.Value, map);
			GameObject root = (GameObject)map[src];
			root.m_Name = src.m_Name + "(Clone)";
			// The clone is always active itself, unlike Unity, where a clone of an inactive object
			// such as a prefab starts inactive; so prefabs kept inactive by Resources.Add come out
			// active here.
			root.activeSelfFlag = true;
			root.transform.parentT = null;
			if (placed)
			{
				root.transform.localPosition = position;
				root.transform.localRotation = rotation;
			}
			EngineHost.objects.AddRange(made);
			if (root.activeInHierarchy) EngineHost.Activate(root);
			return (Object)map[original];
		}

		static void Shell(GameObject go, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject copy = new GameObject(go) { m_Name = go.m_Name };
			map[go] = copy;
			made.Add(copy);
			foreach (Component c in go.components) map[c] = Activator.CreateInstance(c.GetType(), true);
			foreach (Transform child in go.transform.children) Shell(child.gameObject, map, made);
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
			{
				if (!fieldCache.TryGetValue(t, out FieldInfo[] fields))
					fieldCache[t] = fields = Array.FindAll(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), f => !f.IsNotSerialized && !f.IsInitOnly);
				foreach (FieldInfo f in fields) f.SetValue(to, CopyValue(f.GetValue(from), map));
			}
		}

		static object Remap(object v, Dictionary<object, object> map) { return v is Object && map.TryGetValue(v, out object c) ? c : v; }
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v is Array a && a.Rank == 1)
			{
				Array b = (Array)a.Clone();
				for (int i = 0; i < b.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(Remap(e, map));
				return n;
			}
			// Any other reference, such as an instance of a plain serializable class, is shared
			// with the original, where Unity gives the clone its own copy.
			return Remap(v, map);
		}
	}
}
