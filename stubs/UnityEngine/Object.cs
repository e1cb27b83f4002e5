// Stand-in for the Unity engine (UnityEngine): Object, the root of engine objects (fake null, name, Instantiate, Destroy),
// and the copying that Instantiate does.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int m_id = NewId();
		internal bool m_destroyed;
		internal string m_name;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		internal static int NewId() { return ++nextId; }

		public override string ToString()
		{
			return m_destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		static bool Alive(Object o) { return (object)o != null && !o.m_destroyed; }

		public static implicit operator bool(Object exists) { return Alive(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null, yn = (object)y == null;
			if (xn && yn) return true;
			if (yn) return !Alive(x);
			if (xn) return !Alive(y);
			return (object)x == (object)y;
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, true, position, rotation);
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (Alive(obj)) FrameLoop.QueueDestroy(obj, t);
		}
	}

	// Instantiate: copies an object tree with every component's fields, re-points references into the copied tree,
	// deep-copies the game's own [Serializable] plain objects, then wakes the copy.
	internal static class Cloner
	{
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly Dictionary<System.Type, FieldInfo[]> fieldCache = new Dictionary<System.Type, FieldInfo[]>();

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			GameObject src = original as GameObject;
			if ((object)src == null && original is Component comp) src = comp.m_go;
			if ((object)src == null)
			{
				Object copy = (Object)memberwise.Invoke(original, null);
				copy.m_id = Object.NewId();
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, map, null);
			Dictionary<object, object> plain = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (object o in new List<object>(map.Values))
				if (o is Component c && !(c is Transform)) FixFields(c, map, plain);
			root.m_name = src.m_name + "(Clone)";
			if (place)
			{
				root.transform.localPosition = position;
				root.transform.localRotation = rotation;
			}
			if (root.activeInHierarchy) FrameLoop.Wake(FrameLoop.CollectTree(root, true));
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, Transform parent)
		{
			GameObject go = new GameObject(src.m_name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.SetActiveRaw(src.activeSelf);
			map[src] = go;
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[st] = t;
			if ((object)parent != null) parent.AddChildRaw(t);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.m_destroyed) continue;
				// MemberwiseClone copies every field, private and non-serialized ones included,
				// and runs no constructor or field initializer, whereas Unity's copy carries over
				// only serialized fields.
				Component k = (Component)memberwise.Invoke(c, null);
				k.m_id = Object.NewId();
				if (k is MonoBehaviour mb) mb.ResetEngineState();
				k.Attach(go);
				map[c] = k;
			}
			foreach (Transform child in st.children) CopyTree(child.gameObject, map, t);
			return go;
		}

		static FieldInfo[] Fields(System.Type type)
		{
			FieldInfo[] fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (System.Type k = type; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component)
				&& k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
				list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			fields = list.ToArray();
			fieldCache[type] = fields;
			return fields;
		}

		static void FixFields(object obj, Dictionary<object, object> map, Dictionary<object, object> plain)
		{
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (f.FieldType.IsPrimitive || f.FieldType.IsEnum) continue;
				object v = f.GetValue(obj);
				if (v == null) continue;
				object nv = Remap(v, map, plain);
				if (!ReferenceEquals(nv, v)) f.SetValue(obj, nv);
			}
		}

		static object Remap(object v, Dictionary<object, object> map, Dictionary<object, object> plain)
		{
			if (v == null || v is string || v is System.Delegate) return v;
			object r;
			if (v is Object) return map.TryGetValue(v, out r) ? r : v;
			System.Type t = v.GetType();
			if (v is System.Array a)
			{
				System.Array copy = (System.Array)a.Clone();
				System.Type e = t.GetElementType();
				if (a.Rank == 1 && !e.IsPrimitive && !e.IsEnum && !e.IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, plain), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)System.Activator.CreateInstance(t);
				foreach (object item in (IList)v) list.Add(Remap(item, map, plain));
				return list;
			}
			if (t.IsClass && t.IsDefined(typeof(System.SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
			{
				if (plain.TryGetValue(v, out r)) return r;
				object copy = memberwise.Invoke(v, null);
				plain[v] = copy;
				FixFields(copy, map, plain);
				return copy;
			}
			return v;
		}
	}
}
