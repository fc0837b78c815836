// A plain stand-in for the Unity engine, written from the game's calls and not copied from Unity:
// objects, components, transforms and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every GameObject in the host's shared list, which lookups, physics and activity checks
	/// scan. A destroyed object compares equal to null. Destroy only queues the object with the
	/// time it falls due. Instantiate copies a whole hierarchy, points copied references at the
	/// copy and wakes its scripts. Components reach their object and transform through the owner
	/// set when they are attached.
	/// </summary>
	public class Object
	{
		static int s_count;
		internal readonly int m_id = ++s_count;
		internal bool m_destroyed;
		string m_name;
		public virtual string name { get => m_name; set => m_name = value; }

		// A destroyed object counts as null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.m_destroyed, bn = b is null || b.m_destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => m_id;

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj != null) Host.s_destroy.Add((obj, Time.time + t));
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Host.s_objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_components).OfType<T>().ToArray();

		public static T Instantiate<T>(T original) where T : Object
		{
			var root = original as GameObject ?? ((Component)(Object)original).gameObject;
			return Instantiate(original, root.transform.position, root.transform.rotation);
		}

		// Copies the whole hierarchy: serialized fields are copied, references into the hierarchy
		// point at the copy, and the copy's scripts wake at once.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var root = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var made = new List<(Component source, Component copy)>();
			var copy = CopyTree(root, null, map, made);
			foreach (var (source, c) in made)
				foreach (var f in GameObject.Serialized(c.GetType())) f.SetValue(c, Remap(f.GetValue(source), map));
			copy.name = root.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (var b in made.Select(m => m.copy).OfType<MonoBehaviour>()) Host.Wake(b);
			return (T)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> made)
		{
			var go = new GameObject(source.name) { layer = source.layer, m_active = source.m_active };
			map[source] = go;
			map[source.transform] = go.transform;
			var t = go.transform;
			t.m_parent = parent;
			parent?.m_children.Add(t);
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (var c in source.m_components.Where(c => !(c is Transform)))
			{
				var cc = go.Attach(c.GetType());
				map[c] = cc;
				made.Add((c, cc));
			}
			foreach (var child in source.transform.m_children) CopyTree(child.gameObject, t, map, made);
			return go;
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : v;
			if (v is Array a)
			{
				var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Remap(a.GetValue(i), map), i);
				return r;
			}
			if (v is IList l)
			{
				var r = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in l) r.Add(Remap(e, map));
				return r;
			}
			return v;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true, m_template;
		public int layer;
		public Transform transform { get; }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { m_go = this };
			m_components.Add(transform);
			Host.s_objects.Add(this);
		}

		public bool activeInHierarchy => m_active && (transform.m_parent is null || transform.m_parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			m_active = value;
			if (activeInHierarchy) foreach (var b in GetComponentsInChildren<MonoBehaviour>()) Host.Wake(b);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = Attach(type);
			if (c is MonoBehaviour b) Host.Added(b);
			return c;
		}

		// Makes the component with its serialized fields filled as Unity's loader leaves them:
		// lists, arrays, events, curves and strings empty rather than null.
		internal Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.m_go = this;
			m_components.Add(c);
			foreach (var f in Serialized(type).Where(f => f.GetValue(c) == null))
			{
				var ft = f.FieldType;
				if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(ft));
			}
			if (c is MonoBehaviour b && !m_template) Host.s_scripts.Add(b);
			return c;
		}

		internal static IEnumerable<FieldInfo> Serialized(Type t)
		{
			for (; t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly) yield return f;
		}

		public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		// Inactive objects are left out, as in Unity.
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found)
		{
			if (!go.m_active) return;
			found.AddRange(go.m_components.OfType<T>());
			foreach (var child in go.transform.m_children) Collect(child.gameObject, found);
		}

		public static GameObject Find(string name) => Host.s_objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
	}

	public class Component : Object
	{
		internal GameObject m_go;
		public GameObject gameObject => m_go;
		public Transform transform => m_go.transform;
		public override string name { get => m_go.name; set => m_go.name = value; }
		public T GetComponent<T>() => m_go.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_go.GetComponentsInChildren<T>();

		/// <summary>
		/// This stub walks every parent, active or not, unlike Unity, whose GetComponentInParent
		/// skips inactive objects unless asked to include them.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.m_parent)
			{
				var c = t.m_go.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}
	}

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get => m_parent is null ? localPosition : m_parent.TransformPoint(localPosition);
			set => localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_parent is null ? localRotation : m_parent.rotation * localRotation;
			set => localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}

		public Vector3 lossyScale => m_parent is null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);

		static Vector3 Divide(Vector3 a, Vector3 b) =>
			new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == null) p = null;
			var pos = position;
			var rot = rotation;
			var scale = lossyScale;
			m_parent?.m_children.Remove(this);
			m_parent = p;
			p?.m_children.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			localScale = p is null ? scale : Divide(scale, p.lossyScale);
		}

		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_enabled = true;
		/// <summary>
		/// Setting enabled here only stores the flag, unlike Unity, which also sends OnEnable or
		/// OnDisable to a script.
		/// </summary>
		public bool enabled { get => m_enabled; set => m_enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_started;
		public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Host.s_routines.RemoveAll(r => r.owner == this);
		public void Invoke(string methodName, float time) => Host.s_invokes.Add((this, methodName, Time.time + time));
	}

	public class WaitForSeconds
	{
		internal readonly float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
