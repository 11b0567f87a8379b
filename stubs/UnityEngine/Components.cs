// Stand-in for the engine's built-in components: camera, renderers, materials, audio, particles,
// trails and lights. Nothing is drawn or heard; they keep the state the scripts read back.
using System.Collections.Generic;

namespace UnityEngine
{
	// A perspective camera looking along +z without rotation.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float HalfHeight(float depth) { return depth * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		// Screen pixels to the world; z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = HalfHeight(p.z);
			float w = h * Screen.width / Screen.height;
			return transform.position + new Vector3((p.x / Screen.width * 2f - 1f) * w, (p.y / Screen.height * 2f - 1f) * h, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = p - transform.position;
			float h = HalfHeight(d.z);
			float w = h * Screen.width / Screen.height;
			return new Vector3((d.x / w + 1f) * 0.5f * Screen.width, (d.y / h + 1f) * 0.5f * Screen.height, d.z);
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material(string name) { this.name = name; }
	}

	// Bounds are the mesh size (set by the scene) times the object's scale, at its position.
	public class Renderer : Component
	{
		public Vector3 m_Size = Vector3.one;
		Material[] m_Materials = { new Material("Default") };

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(m_Size, transform.lossyScale)); } }

		public Material material { get { return m_Materials[0]; } set { m_Materials[0] = value; } }

		public Material[] materials
		{
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}
	}

	public class ParticleRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 1f;
	}

	public class Light : Behaviour { }

	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	// Plays for the clip's length (a loop until stopped); a delay is counted in samples at 44100 Hz.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool playOnAwake = true;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;

		bool m_Playing;
		float m_Start;

		public bool isPlaying
		{
			get { return m_Playing && clip != null && (loop || Time.time < m_Start + clip.length / Mathf.Abs(pitch)); }
		}

		public void Play() { Play(0); }

		public void Play(ulong delay)
		{
			m_Playing = true;
			m_Start = Time.time + delay / 44100f;
			Host.Events.Add("sound " + (clip == null ? "?" : clip.name));
		}

		public void Stop() { m_Playing = false; }
		public void Pause() { m_Playing = false; }
	}

	public struct Particle
	{
		public Vector3 position;
		public Color color;
		public float energy;
		public float size;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minSize = 0.1f;
		Particle[] m_Particles = new Particle[0];

		public Particle[] particles
		{
			get { return (Particle[])m_Particles.Clone(); }
			set { m_Particles = (Particle[])value.Clone(); }
		}

		public void Emit(int count)
		{
			List<Particle> all = new List<Particle>(m_Particles);
			for (int i = 0; i < count; i++)
			{
				Particle p = new Particle();
				p.position = transform.position;
				p.color = Color.white;
				p.energy = 1f;
				p.size = minSize;
				all.Add(p);
			}
			m_Particles = all.ToArray();
		}

		public void ClearParticles() { m_Particles = new Particle[0]; }
	}
}
