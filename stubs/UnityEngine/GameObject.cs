// Stand-in for the Unity engine (UnityEngine): GameObject (components, tag, layer, activity, SendMessage, lookups) and SendMessageOptions.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		bool active = true;
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_name = name;
			inScene = true;
			m_transform = new Transform();
			m_transform.Attach(this);
			FrameLoop.Register(this);
		}

		public Transform transform { get { return m_transform; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return inScene && ActiveChain(); }
		}

		internal bool ActiveChain()
		{
			Transform p = m_transform.parent;
			return active && (p == null || p.gameObject.ActiveChain());
		}

		internal void SetActiveRaw(bool value) { active = value; }

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool before = activeInHierarchy;
			active = value;
			bool after = activeInHierarchy;
			if (before != after) FrameLoop.ActivityChanged(this, after);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)System.Activator.CreateInstance(typeof(T), true);
			c.Attach(this);
			if (activeInHierarchy) FrameLoop.Wake(new List<Component> { c });
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.m_destroyed) return t;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.active) return;
			foreach (Component c in go.components)
				if (c is T t && !c.m_destroyed) list.Add(t);
			foreach (Transform child in go.m_transform.children)
				Collect(child.gameObject, includeInactive, list);
		}

		public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }
		public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }

		/// <summary>
		/// Receivers are called whether or not the object is active, unlike Unity, which sends no
		/// message to an inactive object.
		/// </summary>
		void Send(string methodName, object value, bool hasArg, SendMessageOptions options)
		{
			bool received = false;
			System.Type argType = hasArg ? (value == null ? typeof(object) : value.GetType()) : null;
			foreach (Component c in components.ToArray())
			{
				if (c.m_destroyed || !(c is MonoBehaviour mb)) continue;
				System.Reflection.MethodInfo m = FrameLoop.FindMethod(c.GetType(), methodName, argType);
				if (m == null) continue;
				received = true;
				FrameLoop.Call(mb, m, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, whereas Unity throws an exception for an undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in FrameLoop.AllObjects())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in FrameLoop.AllObjects())
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
