// Stand-in for the Unity engine (UnityEngine): FrameLoop, the host's part of the engine. It runs the frames
// (Awake/OnEnable/Start/Update/LateUpdate, coroutines, invokes, physics, destroys) and holds the scene.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class FrameLoop
	{
		sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
		}

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string name;
			public float next, rate;
			public bool done;
		}

		struct PendingDestroy
		{
			public Object obj;
			public float due;
		}

		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
		static MonoBehaviour[] snapshot = new MonoBehaviour[0];
		static bool liveChanged;
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<PendingDestroy> pending = new List<PendingDestroy>();
		static bool anyDestroyed;
		internal static bool quit;

		static readonly Dictionary<System.Type, Messages> messageCache = new Dictionary<System.Type, Messages>();
		static readonly Dictionary<(System.Type, string, System.Type), MethodInfo> methodCache = new Dictionary<(System.Type, string, System.Type), MethodInfo>();
		static readonly Dictionary<MethodInfo, int> paramCount = new Dictionary<MethodInfo, int>();

		public static bool QuitRequested { get { return quit; } }

		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				List<GameObject> list = new List<GameObject>();
				foreach (GameObject go in all)
					if (go.inScene && !go.m_destroyed) list.Add(go);
				return list;
			}
		}

		public static void PressKey(string key)
		{
			Input.held.Add(key);
			Input.down.Add(key);
		}

		public static void ReleaseKey(string key)
		{
			Input.held.Remove(key);
		}

		public static void SetMouseButton(int button, bool down)
		{
			if (down && !Input.mouseHeld[button]) Input.mouseDown[button] = true;
			Input.mouseHeld[button] = down;
		}

		public static void MakePrefab(GameObject go)
		{
			bool was = go.activeInHierarchy;
			go.transform.DetachRaw();
			SetInScene(go, false);
			if (was) ActivityChanged(go, false);
		}

		public static void Reset()
		{
			foreach (GameObject go in all.ToArray()) DestroyNow(go);
			all.Clear();
			live.Clear();
			snapshot = new MonoBehaviour[0];
			liveChanged = false;
			invokes.Clear();
			coroutines.Clear();
			pending.Clear();
			anyDestroyed = false;
			Physics.Reset();
			Input.Reset();
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			quit = false;
		}

		public static void Step(float frameTime)
		{
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			if (liveChanged)
			{
				live.RemoveAll(mb => { if (mb.live) return false; mb.listed = false; return true; });
				snapshot = live.ToArray();
				liveChanged = false;
			}
			MonoBehaviour[] snap = snapshot;
			StartPending(snap);
			foreach (MonoBehaviour mb in snap)
				if (mb.live && mb.started) Run(mb, mb.onUpdate);
			RunCoroutines();
			RunInvokes();
			foreach (MonoBehaviour mb in snap)
				if (mb.live && mb.started) Run(mb, mb.onLateUpdate);
			// As in Unity, a script made during the frame starts before the physics step can send it trigger messages.
			StartPending(live.ToArray());
			// Physics advances once per frame by the frame's scaled time, after LateUpdate,
			// whereas Unity steps physics in fixed increments of Time.fixedDeltaTime before
			// Update.
			if (Time.deltaTime > 0f) Physics.Step(Time.deltaTime);
			RunDestroys();
			Input.EndFrame();
		}

		static void StartPending(MonoBehaviour[] list)
		{
			foreach (MonoBehaviour mb in list)
				if (mb.live && !mb.started)
				{
					mb.started = true;
					Messages ms = MessagesOf(mb);
					if (ms.Update != null) mb.onUpdate = (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), mb, ms.Update);
					if (ms.LateUpdate != null) mb.onLateUpdate = (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), mb, ms.LateUpdate);
					Invoke(mb, ms.Start);
				}
		}

		// ---- scene bookkeeping ----

		internal static void Register(GameObject go) { all.Add(go); }

		internal static List<GameObject> AllObjects() { return all; }

		internal static void RegisterComponent(Component c)
		{
			if (c is Collider col) Physics.colliders.Add(col);
			else if (c is Rigidbody rb) Physics.bodies.Add(rb);
		}

		internal static void SetInScene(GameObject go, bool inScene)
		{
			go.inScene = inScene;
			foreach (Transform child in go.transform.children) SetInScene(child.gameObject, inScene);
		}

		// Components of the tree in order (object first, then children); activeOnly skips inactive objects.
		internal static List<Component> CollectTree(GameObject root, bool activeOnly)
		{
			List<Component> list = new List<Component>();
			Collect(root, activeOnly, list);
			return list;
		}

		static void Collect(GameObject go, bool activeOnly, List<Component> list)
		{
			if (activeOnly && !go.activeSelf) return;
			list.AddRange(go.components);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, activeOnly, list);
		}

		// ---- life cycle ----

		static Messages MessagesOf(MonoBehaviour mb)
		{
			System.Type t = mb.GetType();
			Messages m;
			if (messageCache.TryGetValue(t, out m)) return m;
			m = new Messages
			{
				Awake = FindMethod(t, "Awake", null),
				OnEnable = FindMethod(t, "OnEnable", null),
				Start = FindMethod(t, "Start", null),
				Update = FindMethod(t, "Update", null),
				LateUpdate = FindMethod(t, "LateUpdate", null),
				OnDisable = FindMethod(t, "OnDisable", null),
				OnDestroy = FindMethod(t, "OnDestroy", null),
			};
			messageCache[t] = m;
			return m;
		}

		// The most derived method of that name, public or not: with one parameter that takes argType, else with none.
		internal static MethodInfo FindMethod(System.Type type, string name, System.Type argType)
		{
			var key = (type, name, argType);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (System.Type k = type; found == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) none = m;
					else if (ps.Length == 1 && argType != null && ps[0].ParameterType.IsAssignableFrom(argType)) one = m;
				}
				found = one ?? none;
			}
			methodCache[key] = found;
			return found;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m)
		{
			if (m == null) return;
			try
			{
				m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		static void Run(MonoBehaviour mb, System.Action f)
		{
			if (f == null) return;
			try
			{
				f();
			}
			catch (System.Exception e)
			{
				Debug.LogError(e);
			}
		}

		// Calls a script method; an exception is logged like Unity logs it and the frame goes on.
		internal static void Call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			int n;
			if (!paramCount.TryGetValue(m, out n)) paramCount[m] = n = m.GetParameters().Length;
			try
			{
				m.Invoke(mb, n == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		internal static void SendTrigger(GameObject go, string message, Collider other)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_destroyed || !mb.awoken) continue;
				MethodInfo m = FindMethod(mb.GetType(), message, typeof(Collider));
				if (m != null) Call(mb, m, other);
			}
		}

		// Awake for the components not yet awake, then OnEnable for the enabled ones; enabled sources play on awake.
		internal static void Wake(List<Component> comps)
		{
			foreach (Component c in comps)
				if (c is AudioSource a && a.enabled && a.playOnAwake && !a.m_destroyed && a.m_go.activeInHierarchy) a.Play();
			foreach (Component c in comps)
				if (c is MonoBehaviour mb && !mb.awoken && !mb.m_destroyed && mb.m_go.activeInHierarchy)
				{
					mb.awoken = true;
					Invoke(mb, MessagesOf(mb).Awake);
				}
			foreach (Component c in comps)
				if (c is MonoBehaviour mb && mb.awoken && mb.enabled && !mb.live && !mb.m_destroyed && mb.m_go.activeInHierarchy)
					Enable(mb);
		}

		static void Enable(MonoBehaviour mb)
		{
			mb.live = true;
			if (!mb.listed)
			{
				mb.listed = true;
				live.Add(mb);
			}
			liveChanged = true;
			Invoke(mb, MessagesOf(mb).OnEnable);
		}

		static void Disable(MonoBehaviour mb)
		{
			mb.live = false;
			liveChanged = true;
			Invoke(mb, MessagesOf(mb).OnDisable);
		}

		internal static void ActivityChanged(GameObject go, bool active)
		{
			if (active)
			{
				Wake(CollectTree(go, true));
				return;
			}
			foreach (Component c in CollectTree(go, false))
				if (c is MonoBehaviour mb && mb.live) Disable(mb);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_destroyed) return;
			if (!mb.enabled)
			{
				if (mb.live) Disable(mb);
			}
			else if (mb.m_go.activeInHierarchy)
			{
				if (!mb.awoken) Wake(new List<Component> { mb });
				else if (!mb.live) Enable(mb);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float t)
		{
			pending.Add(new PendingDestroy { obj = obj, due = Time.time + t });
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				List<Object> due = new List<Object>();
				pending.RemoveAll(p =>
				{
					if (p.due > Time.time) return false;
					due.Add(p.obj);
					return true;
				});
				if (due.Count == 0) break;
				foreach (Object o in due) DestroyNow(o);
			}
			if (anyDestroyed)
			{
				all.RemoveAll(go => go.m_destroyed);
				Physics.Compact();
				anyDestroyed = false;
			}
		}

		/// <summary>
		/// A Transform passed here is left alone with no message, whereas Unity logs an error that
		/// a Transform component cannot be destroyed.
		/// </summary>
		internal static void DestroyNow(Object o)
		{
			if (o.m_destroyed) return;
			anyDestroyed = true;
			if (o is GameObject go)
			{
				List<Component> comps = CollectTree(go, false);
				foreach (Component c in comps)
					if (c is MonoBehaviour mb && mb.live) Disable(mb);
				foreach (Component c in comps)
					if (c is MonoBehaviour mb && mb.awoken && !mb.m_destroyed) Invoke(mb, MessagesOf(mb).OnDestroy);
				go.transform.DetachRaw();
				MarkDestroyed(go);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.live) Disable(mb);
					if (mb.awoken) Invoke(mb, MessagesOf(mb).OnDestroy);
				}
				c.m_go.components.Remove(c);
				c.m_destroyed = true;
			}
			else if (!(o is Component)) o.m_destroyed = true;
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			go.inScene = false;
			foreach (Component c in go.components) c.m_destroyed = true;
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		// ---- invokes and coroutines (scaled time) ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			invokes.Add(new Invocation { owner = mb, name = name, next = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (Invocation inv in invokes)
				if ((object)inv.owner == (object)mb && inv.name == name) inv.done = true;
			invokes.RemoveAll(inv => inv.done);
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.done) continue;
				if (inv.owner.m_destroyed) { inv.done = true; continue; }
				if (!inv.owner.m_go.inScene || Time.time < inv.next) continue;
				if (inv.rate > 0f) inv.next += inv.rate;
				else inv.done = true;
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.name, null);
				if (m != null) Call(inv.owner, m, null);
				else Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
			}
			invokes.RemoveAll(inv => inv.done);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		// Runs the coroutine to its next yield: null waits a frame, WaitForSeconds waits scaled time,
		// an IEnumerator (such as WWW) runs nested until its MoveNext returns false.
		static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogError(e);
					co.done = true;
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is WaitForSeconds w)
				{
					co.waitUntil = Time.time + w.seconds;
					return;
				}
				if (y is IEnumerator nested && !ReferenceEquals(nested, top))
				{
					co.stack.Push(nested);
					continue;
				}
				return;
			}
			co.done = true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.m_destroyed || !co.owner.m_go.activeInHierarchy) { co.done = true; continue; }
				if (Time.time < co.waitUntil) continue;
				Advance(co);
			}
			coroutines.RemoveAll(co => co.done);
		}
	}
}
