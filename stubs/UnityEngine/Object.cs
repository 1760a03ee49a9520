// Stand-in for Unity's UnityEngine scene objects (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only the members that src/ calls, written from its callers, plus
// the engine's own part for scripts, which Engine.cs drives. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		public HideFlags hideFlags;
		internal bool m_bDestroyed;

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		// Destroyed at the end of this frame, or once that many seconds of Time have passed.
		public static void Destroy(Object obj, float t)
		{
			if (obj != null)
				Engine.ScheduleDestroy(obj, t);
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go == null)
				return (Object)original.MemberwiseClone();
			return go.Clone();
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.m_bDestroyed;
		}

		internal virtual void DestroyNow()
		{
			m_bDestroyed = true;
		}
	}

	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1
	}

	public class GameObject : Object
	{
		internal static List<GameObject> s_liveObjects = new List<GameObject>();

		internal List<Component> m_components = new List<Component>();
		private bool m_bActive = true;

		public GameObject(string name)
		{
			this.name = name;
			Add(new Transform());
			s_liveObjects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)m_components[0]; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		// Becoming active wakes the scripts that have not had their Awake yet.
		public bool active
		{
			get { return m_bActive; }
			set
			{
				m_bActive = value;
				if (value)
					foreach (Component c in m_components.ToArray())
						Engine.Wake(c);
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in s_liveObjects)
				if (go.m_bActive && go.name == name)
					return go;
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType);
			Add(c);
			if (m_bActive)
				Engine.Wake(c);
			return c;
		}

		// A component of T or of a subclass of T.
		public T GetComponent<T>() where T : class
		{
			foreach (Component c in m_components)
				if (c is T)
					return c as T;
			return null;
		}

		private void Add(Component c)
		{
			c.gameObject = this;
			m_components.Add(c);
		}

		// A copy with a copy of each component, as Unity makes one from a prefab.
		internal GameObject Clone()
		{
			GameObject copy = new GameObject(name + "(Clone)");
			copy.m_bActive = m_bActive;
			copy.hideFlags = hideFlags;
			copy.m_components.Clear();
			foreach (Component c in m_components)
				copy.Add(c.Copy());
			if (m_bActive)
				foreach (Component c in copy.m_components.ToArray())
					Engine.Wake(c);
			return copy;
		}

		internal override void DestroyNow()
		{
			if (m_bDestroyed)
				return;
			base.DestroyNow();
			foreach (Component c in m_components.ToArray())
				c.DestroyNow();
			s_liveObjects.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public GUIText guiText
		{
			get { return GetComponent<GUIText>(); }
		}

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy()
		{
			Component c = (Component)MemberwiseClone();
			c.m_bDestroyed = false;
			return c;
		}

		internal override void DestroyNow()
		{
			if (m_bDestroyed)
				return;
			base.DestroyNow();
			// a destroyed GameObject keeps its components for the scripts' OnDestroy
			if (!gameObject.m_bDestroyed)
				gameObject.m_components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_bAwake;
		internal bool m_bStarted;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		// Runs to its first yield now; Engine resumes it each frame, or once a WaitForSeconds is over.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		internal object Call(string method)
		{
			for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
					return m.Invoke(this, null);
			}
			return null;
		}

		internal override Component Copy()
		{
			MonoBehaviour c = (MonoBehaviour)base.Copy();
			c.m_bAwake = false;
			c.m_bStarted = false;
			return c;
		}

		internal override void DestroyNow()
		{
			if (m_bDestroyed)
				return;
			base.DestroyNow();
			if (m_bAwake)
				Call("OnDestroy");
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal float m_fResumeTime;
		internal int m_iFrame;
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Quaternion localRotation = Quaternion.Euler(0f, 0f, 0f);
	}
}
