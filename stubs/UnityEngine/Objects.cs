// Stand-in for the engine's object model: objects, game objects, components, behaviours and
// transforms, with Instantiate, Destroy and the engine's null rule for destroyed objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned here: passing a component throws an
			// InvalidCastException, whereas Unity clones that component's game object and returns
			// the copied component.
			return Host.Clone((GameObject)original, position, rotation);
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = (GameObject)original;
			return Host.Clone(go, go.transform.position, go.transform.rotation);
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj)
			{
				Host.s_Doomed.Add(obj);
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_Prefab;

		public string tag = "Untagged";
		public Transform transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Host.s_Objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool active { get { return m_Active; } set { m_Active = value; } }

		public void SetActiveRecursively(bool state)
		{
			m_Active = state;
			foreach (Transform child in transform.m_Children)
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			if (!m_Prefab && m_Active)
			{
				Host.Call(c, "Awake");
			}
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in m_Components)
			{
				if (c is T && !c.m_Destroyed)
				{
					return c as T;
				}
			}
			return null;
		}

		// The object itself first, then its active children depth first.
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found) where T : class
		{
			foreach (Component c in m_Components)
			{
				if (c is T && !c.m_Destroyed)
				{
					found.Add(c as T);
				}
			}
			foreach (Transform child in transform.m_Children)
			{
				if (child.gameObject.m_Active)
				{
					child.gameObject.Collect(found);
				}
			}
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public static GameObject Find(string name)
		{
			// A name holding '/' is matched whole here, whereas Unity reads it as a path through
			// the hierarchy.
			return Host.s_Objects.Find(go => go.m_Active && !go.m_Destroyed && go.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that no object carries gives null here, and no tag list is checked; Unity
			// throws for a tag that is not defined.
			return Host.s_Objects.Find(go => go.m_Active && !go.m_Destroyed && go.tag == tag);
		}

		public void SendMessage(string method)
		{
			foreach (Component c in m_Components.ToArray())
			{
				Host.Call(c, method);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public ParticleEmitter particleEmitter { get { return m_GameObject.particleEmitter; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		public T GetComponent<T>() where T : class { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return m_GameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: changing it calls no OnEnable or OnDisable, as Unity does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs to the first yield at once; the host steps it once a frame from then on.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			if (co.Step())
			{
				Host.s_Coroutines.Add(co);
			}
			return co;
		}
	}

	public sealed class Coroutine
	{
		readonly MonoBehaviour m_Owner;
		readonly IEnumerator m_Routine;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Routine = routine; }

		// A WWW being waited on holds the frame until its answer is in.
		internal bool Step()
		{
			// Only a destroyed owner ends the routine here; Unity also stops coroutines when the
			// owner's game object is deactivated.
			if (!m_Owner)
			{
				return false;
			}
			WWW www = m_Routine.Current as WWW;
			if (www != null)
			{
				www.Wait();
			}
			return m_Routine.MoveNext();
		}
	}

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Keeps the local values, so a child placed before or after parenting stays put locally.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (m_Parent != null)
				{
					m_Parent.m_Children.Remove(this);
				}
				// Unity's parent setter keeps the world placement instead, changing the local
				// values.
				m_Parent = value;
				if (value != null)
				{
					value.m_Children.Add(this);
					if (value.gameObject.m_Prefab)
					{
						Host.MakePrefab(gameObject);
					}
				}
			}
		}

		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }

		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }

		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.position + m_Parent.rotation * Vector3.Scale(m_Parent.lossyScale, localPosition); }
			set
			{
				if (m_Parent == null)
				{
					localPosition = value;
					return;
				}
				Vector3 p = Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position);
				Vector3 s = m_Parent.lossyScale;
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }

		// Along the object's own axes.
		public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }

		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void Rotate(Vector3 axis, float degrees) { localRotation = localRotation * Quaternion.AngleAxis(degrees, axis); }

		// The old forms: angles in radians, about a world axis or a local one through the pivot.
		public void RotateAround(Vector3 axis, float radians) { rotation = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, axis) * rotation; }
		public void RotateAroundLocal(Vector3 axis, float radians) { Rotate(axis, radians * Mathf.Rad2Deg); }
	}
}
