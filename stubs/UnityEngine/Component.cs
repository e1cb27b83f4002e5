// Stand-in for the Unity engine (UnityEngine): Component, Behaviour, MonoBehaviour, Coroutine and WaitForSeconds.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }
		public string tag { get { return m_go.tag; } set { m_go.tag = value; } }

		internal override string GetName() { return m_go.name; }
		internal override void SetName(string value) { m_go.name = value; }

		internal void Attach(GameObject go)
		{
			m_go = go;
			go.components.Add(this);
			FrameLoop.RegisterComponent(this);
		}

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_go.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb) FrameLoop.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Engine state: Awake has run, Start has run, OnEnable has run (and OnDisable not since), listed for updates.
		internal bool awoken, started, live, listed;
		internal System.Action onUpdate, onLateUpdate;

		// A copy made by Instantiate starts with none of its original's engine state.
		internal void ResetEngineState()
		{
			awoken = started = live = listed = false;
			onUpdate = onLateUpdate = null;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			FrameLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke(string methodName) { FrameLoop.CancelInvoke(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return FrameLoop.StartCoroutine(this, routine); }
	}

	/// <summary>
	/// Unlike Unity, where Coroutine derives from YieldInstruction, this stub's Coroutine does not.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float waitUntil;
		internal bool done;
	}

	/// <summary>
	/// Unlike Unity's sealed WaitForSeconds, which derives from YieldInstruction, this one has no
	/// base class and is not sealed.
	/// </summary>
	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
