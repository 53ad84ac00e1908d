// Stand-in for the Unity engine: Object, GameObject and Component, with Unity's "destroyed equals null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool destroyed;
		public virtual string name { get => m_name; set => m_name = value ?? ""; }

		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original) => Clone(original);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Clone(original);
			Transform t = o is GameObject g ? g.transform : (o as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return o;
		}
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

		static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject g) return GameObject.CloneTree(g);
			if (original is Component c)
			{
				GameObject copy = GameObject.CloneTree(c.gameObject);
				int i = c.gameObject.components.IndexOf(c);
				return copy.components[i];
			}
			Object o = (Object)original.MemberwiseClone();
			o.name = original.name + "(Clone)";
			return o;
		}

		public static void Destroy(Object obj) { if (obj != null) Host.QueueDestroy(obj); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t <= 0) Host.QueueDestroy(obj); else Host.QueueDestroyAt(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { if (obj != null) Host.DestroyNow(obj); }

		/// <summary>
		/// Only the components of active scene objects are searched, so a T that is not a Component
		/// type yields an empty array here. Unity also returns loaded instances of other Object
		/// types, such as ScriptableObject.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Host.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool inScene;
		public int layer;
		/// <summary>
		/// Tag and layer are plain fields, so any tag string and any layer number are kept as
		/// given. Unity throws when a tag is not defined in its tag list and logs an error for a
		/// layer outside 0 to 31.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		// An asset (a loaded prefab) is kept out of the scene: no messages, not found by Find.
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			if (inScene) Host.Register(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (activeInHierarchy != was) Host.ActiveChanged(this, !was);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in transform.GetComponentsInChildren<Transform>(true)) t.gameObject.SetActive(state);
		}

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			if (type == typeof(RectTransform))
			{
				if (transform is RectTransform rt) return rt;
				RectTransform r = new RectTransform();
				r.gameObject = this;
				transform.MoveTo(r);
				components[0] = r;
				return r;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is UI.Graphic || c is Canvas) AddComponent(typeof(RectTransform));
			if (c is TextMesh tm) tm.Attach();
			Host.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != null);
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && c != null);
		public T GetComponent<T>() => components.Where(c => c != null).OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.Where(c => c != null).OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			list.AddRange(g.GetComponents<T>());
			foreach (Transform c in g.transform.children.ToArray()) Collect(c.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public Camera camera => GetComponent<Camera>();
		public Renderer renderer => GetComponent<Renderer>();
		public Animation animation => GetComponent<Animation>();

		// Calls the named method on every MonoBehaviour of this object, as Unity's SendMessage does.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
				found |= Host.Call(b, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Finds an active object by name, or by path "a/b/c" from a root object.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.Contains('/'))
			{
				string path = name.TrimStart('/');
				int i = path.IndexOf('/');
				string first = i < 0 ? path : path.Substring(0, i);
				foreach (GameObject r in Host.AllObjects())
				{
					if (r.transform.parent != null || r.name != first || !r.activeInHierarchy) continue;
					Transform t = i < 0 ? r.transform : r.transform.Find(path.Substring(i + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return Host.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		// Copies the tree (children, components and, as Unity does, their serialized fields: public
		// or [SerializeField], not readonly or [NonSerialized]); references into the copied tree are
		// pointed at the copies. The copy is in the scene and gets Awake.
		internal static GameObject CloneTree(GameObject src)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyObjects(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.transform.localPosition = src.transform.localPosition;
			copy.transform.localRotation = src.transform.localRotation;
			copy.transform.localScale = src.transform.localScale;
			Host.Awaken(copy);
			return copy;
		}

		static GameObject CopyObjects(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name, true);
			g.active = src.active;
			g.layer = src.layer;
			g.tag = src.tag;
			map[src] = g;
			if (src.transform is RectTransform srt)
			{
				RectTransform rt = (RectTransform)g.AddComponent(typeof(RectTransform));
				// Only size and pivot carry over to the copy. Unity's Instantiate copies every
				// RectTransform setting, anchors included.
				rt.sizeDelta = srt.sizeDelta;
				rt.pivot = srt.pivot;
			}
			map[src.transform] = g.transform;
			foreach (Component c in src.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = g;
				g.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cg = CopyObjects(child.gameObject, map);
				cg.transform.SetParent(g.transform, false);
				cg.transform.localPosition = child.localPosition;
				cg.transform.localRotation = child.localRotation;
				cg.transform.localScale = child.localScale;
			}
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Serialized))
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
		}

		static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// Values nested deeper than three levels are passed through as the same references, so
			// the copy shares them with the original. Unity's serializer copies down to ten
			// levels.
			if (v == null || depth > 3) return v;
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			Type t = v.GetType();
			if (v is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in list) copy.Add(CopyValue(e, map, depth + 1));
				return copy;
			}
			if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute)) && !(v is Delegate))
			{
				object copy = Activator.CreateInstance(t, true);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(Serialized))
					f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			// Any other reference type, such as a class without [Serializable] or a dictionary,
			// ends up as the same object in the copy. Unity does not serialize such fields, so the
			// copy's field keeps whatever its own constructor set.
			return v;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get => m_gameObject; internal set => m_gameObject = value; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Camera camera => gameObject.camera;
		public Renderer renderer => gameObject.renderer;
		public Animation animation => gameObject.animation;

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component GetComponent(string type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_enabled = true;
		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb && gameObject.activeInHierarchy) Host.EnableChanged(mb, value);
			}
		}
		public bool isActiveAndEnabled => m_enabled && gameObject.activeInHierarchy;
	}
}
