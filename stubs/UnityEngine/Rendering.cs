// Part of a headless stand-in of the Unity engine: renderers, materials, cameras, particles and audio (nothing drawn or heard).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
		}
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		internal override Object CloneAsset() { return new Material(this); }
	}

	public class Renderer : Component
	{
		Material m_Shared;
		[NonSerialized] bool instanced;
		public bool enabled { get; set; } = true;
		public Material material
		{
			get
			{
				if (!instanced)
				{
					m_Shared = m_Shared != null ? new Material(m_Shared) { name = m_Shared.name + " (Instance)" } : new Material();
					instanced = true;
				}
				return m_Shared;
			}
			set { m_Shared = value; instanced = true; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
	}


	public class Camera : Behaviour
	{
		float m_Aspect = -1;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5;
		public float fieldOfView { get; set; } = 60;
		public float aspect { get { return m_Aspect > 0 ? m_Aspect : (float)Screen.width / Screen.height; } set { m_Aspect = value; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy)
						foreach (Component c in go.components) if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}

		// Half size of the view at distance z from the camera.
		Vector2 HalfView(float z)
		{
			float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(h * aspect, h);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector2 half = HalfView(v.z);
			return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * half.x, (v.y * 2 - 1) * half.y, v.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			Vector2 half = HalfView(local.z);
			return new Vector3((local.x / half.x + 1) / 2, (local.y / half.y + 1) / 2, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z)); }
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] bool playing;
		[NonSerialized] double startedAt;
		[NonSerialized] int count;
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5;
		public bool enableEmission { get; set; } = true;
		public Color startColor { get; set; } = Color.white;
		public float startLifetime { get; set; } = 5;
		public bool isPlaying { get { return playing && (loop || EngineHost.now - startedAt < duration + startLifetime); } }
		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (!isPlaying) startedAt = EngineHost.now;
			playing = true;
			if (withChildren) foreach (ParticleSystem ps in ChildSystems()) ps.Play(false);
		}
		public void Stop(bool withChildren)
		{
			playing = false;
			if (withChildren) foreach (ParticleSystem ps in ChildSystems()) ps.Stop(false);
		}
		/// <summary>
		/// Emit only adds to a counter and makes no particles, unlike Unity, where
		/// ParticleSystem.Emit spawns that many particles at once.
		/// </summary>
		public void Emit(int count) { this.count += count; }
		ParticleSystem[] ChildSystems() { return Array.FindAll(GetComponentsInChildren<ParticleSystem>(true), ps => !ReferenceEquals(ps, this)); }
		internal override void Activated() { if (playOnAwake && !playing) Play(false); }
		internal override void Deactivated() { playing = false; count = 0; }
	}

	public class ParticleEmitter : Component
	{
		[NonSerialized] int count;
		public bool emit { get; set; } = true;
		public void Emit(int count) { this.count += count; }
	}

	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			// The channels, _3D and stream arguments are dropped here, while a Unity clip keeps
			// its channel count.
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		[NonSerialized] bool playing;
		public AudioClip clip { get; set; }
		public bool playOnAwake { get; set; } = true;
		/// <summary>
		/// Play only raises a flag: no clip plays and there is no playback position, unlike Unity's
		/// AudioSource.
		/// </summary>
		public void Play() { playing = true; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Destroy(go, clip.length);
		}
		internal override void Activated() { if (playOnAwake && clip != null && !playing) Play(); }
		internal override void Deactivated() { playing = false; }
	}
}
