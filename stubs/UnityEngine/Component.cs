// Part of a headless stand-in of the Unity engine: Component (shortcuts, GetComponent family) and Behaviour.

namespace UnityEngine
{
	/// <summary>
	/// Component forwards its shortcut properties and GetComponent lookups to its GameObject;
	/// destroying a Transform is silently ignored here, while Unity logs an error.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() where T : Component { return go.GetComponentInParent<T>(); }

		internal virtual void Added() { }
		internal virtual void Activated() { }
		internal virtual void Deactivated() { }
		internal override void DestroyNow()
		{
			if (this is Transform) return;
			if (go.activeInHierarchy) Deactivated();
			Teardown();
			EngineHost.RemoveRef(go.components, this);
		}
		internal virtual void Teardown() { destroyed = true; }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EnabledChanged();
			}
		}
		internal virtual void EnabledChanged() { }
	}
}
