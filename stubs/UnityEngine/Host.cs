// Stand-in for the Unity engine: Host, the stand-in's own API (not Unity's) that run/ and the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	// Plays the engine's part: folders, the frame loop, queued input, the screen listing and a reset.
	public static class Host
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<(Object obj, float at)> timedDestroy = new List<(Object, float)>();
		static readonly Queue<InputFrame> inputQueue = new Queue<InputFrame>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Where Resources.Load reads (default ./Resources), and the folder of Application.persistentDataPath.
		public static string ResourcesRoot = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
		public static void SetDataPath(string folder)
		{
			Directory.CreateDirectory(folder);
			Application.persistentDataPath = folder;
		}

		// Debug.Log output (null: none) and the errors and exceptions logged since the last Reset.
		public static TextWriter Log = Console.Error;
		public static readonly List<string> Errors = new List<string>();
		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Errors.Add(e.ToString());
			Log?.WriteLine("Exception: " + e);
		}

		// Clears every object, queued input and destroy, the clock, the random seed and what was logged or opened.
		public static void Reset()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); behaviours.Clear(); toDestroy.Clear(); timedDestroy.Clear(); inputQueue.Clear(); Errors.Clear();
			Input.Set(null);
			Time.Reset();
			Random.InitState(0);
			EventState.Reset();
			Application.openedURLs.Clear(); Handheld.playedMovies.Clear();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		internal static IEnumerable<GameObject> AllObjects() => objects.Where(g => !g.destroyed).ToList();
		internal static void Register(GameObject g) => objects.Add(g);

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
			return methods[(type, name)] = m;
		}

		// Calls a message if the behaviour has it; false when it has none.
		internal static bool Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is System.Collections.IEnumerator e && (name == "Start" || name == "OnApplicationPause")) b.StartCoroutine(e);
			}
			catch (Exception e) { LogException(e); }
			return true;
		}

		internal static void Added(Component c)
		{
			if (!(c is MonoBehaviour b) || !c.gameObject.inScene) return;
			behaviours.Add(b);
			if (c.gameObject.activeInHierarchy) Wake(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
		}

		internal static void Awaken(GameObject root)
		{
			foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(true))
				if (!behaviours.Contains(b)) behaviours.Add(b);
			foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>(false)) Wake(b);
		}

		internal static void ActiveChanged(GameObject g, bool nowActive)
		{
			foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (!b.gameObject.inScene || b.gameObject.activeInHierarchy != nowActive) continue;
				if (nowActive) Wake(b);
				else
				{
					b.StopAllCoroutines();
					if (b.enabled) Call(b, "OnDisable", null);
				}
			}
		}

		internal static void EnableChanged(MonoBehaviour b, bool enabled)
		{
			if (!b.gameObject.inScene) return;
			if (enabled) Wake(b); else Call(b, "OnDisable", null);
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
		internal static void QueueDestroyAt(Object o, float at) => timedDestroy.Add((o, at));

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform c in g.transform.children.ToArray()) DestroyNow(c.gameObject);
				bool active = g.activeInHierarchy;
				foreach (Component c in g.components.ToArray()) DestroyComponent(c, active);
				g.transform.m_parent?.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else if (o is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour b && b.gameObject.inScene)
			{
				b.StopAllCoroutines();
				if (active && b.enabled) Call(b, "OnDisable", null);
				if (b.awoken) Call(b, "OnDestroy", null);
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		// ---- the frame loop ----
		// One frame: finishes the fetches of earlier frames, advances Time by 1/Application.targetFrameRate
		// (30 if unset), delivers the next queued input, then Start, Update, coroutines, LateUpdate,
		// OnPostRender, the destroys, OnGUI and the destroys it asked for.
		public static void Frame()
		{
			Fetch.Settle();
			Time.Advance(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30));
			Input.Set(inputQueue.Count > 0 ? inputQueue.Dequeue() : null);
			EventState.Deliver();
			foreach (MonoBehaviour b in Live()) if (!b.started) { b.started = true; Call(b, "Start", null); }
			foreach (MonoBehaviour b in Live()) if (b.started) Call(b, "Update", null);
			Animation.Tick(Time.deltaTime);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				b.coroutines.RemoveAll(c => c.done);
				if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
				foreach (Coroutine c in b.coroutines.ToArray()) c.Step();
			}
			foreach (MonoBehaviour b in Live()) if (b.started) Call(b, "LateUpdate", null);
			foreach (MonoBehaviour b in Live()) if (b.GetComponent<Camera>() is Camera cam && cam.enabled) Call(b, "OnPostRender", null);
			// As in Unity, what the frame destroyed is gone before rendering, so before OnGUI too.
			DestroyQueued();
			GUI.scale = new Vector2(1, 1); GUI.pivot = Vector2.zero;
			foreach (MonoBehaviour b in Live()) if (b.started) Call(b, "OnGUI", null);
			DestroyQueued();
		}
		static void DestroyQueued()
		{
			foreach (var d in timedDestroy.Where(d => d.at <= Time.time).ToList()) { timedDestroy.Remove(d); QueueDestroy(d.obj); }
			foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
			toDestroy.Clear();
		}
		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		static List<MonoBehaviour> Live() => behaviours.Where(b => !b.destroyed && b.enabled && b.gameObject.inScene && b.gameObject.activeInHierarchy).ToList();

		// The app going to the background (true) and back, as Unity tells every behaviour.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationFocus", !paused);
			foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationPause", paused);
		}

		// ---- input (screen pixels, origin bottom-left as in Unity) ----
		public static void Tap(float x, float y)
		{
			QueueTouch(new Vector2(x, y), TouchPhase.Began);
			QueueTouch(new Vector2(x, y), TouchPhase.Ended);
		}
		// A finger down at (x1,y1), moved over `steps` frames to (x2,y2), then lifted.
		public static void Drag(float x1, float y1, float x2, float y2, int steps = 10)
		{
			Vector2 a = new Vector2(x1, y1), b = new Vector2(x2, y2);
			QueueTouch(a, TouchPhase.Began);
			for (int i = 1; i <= steps; i++) QueueTouch(Vector2.Lerp(a, b, (float)i / steps), TouchPhase.Moved);
			QueueTouch(b, TouchPhase.Ended);
		}
		static void QueueTouch(Vector2 p, TouchPhase phase) => inputQueue.Enqueue(new InputFrame { touch = new Touch { position = p, phase = phase } });

		// A key pressed for one frame and released on the next.
		public static void Key(KeyCode key)
		{
			InputFrame down = new InputFrame(), up = new InputFrame();
			down.held.Add(key); down.down.Add(key); up.up.Add(key);
			inputQueue.Enqueue(down); inputQueue.Enqueue(up);
		}
		// Text typed in one frame (what Input.inputString and GUI.TextField read).
		public static void Type(string text) => inputQueue.Enqueue(new InputFrame { typed = text });
		public static int QueuedInputFrames => inputQueue.Count;

		// ---- the screen ----
		internal sealed class Item
		{
			public GameObject obj;
			public Vector3 screen;
			public string image, text;
			public Rect? rect;
			public bool ui;
			public int order;
			public float camDepth, depth;
		}

		// Lines "name (x, y) image=... text=..." for what is visible, first drawn first.
		public static string[] Screen() => Visible().Select(Describe).ToArray();

		static string Describe(Item i)
		{
			string s = i.obj.name + " (" + Mathf.RoundToInt(i.screen.x) + ", " + Mathf.RoundToInt(i.screen.y) + ")";
			if (!string.IsNullOrEmpty(i.image)) s += " image=" + i.image;
			if (i.text != null) s += " text=\"" + i.text.Replace("\n", "\\n") + "\"";
			return s;
		}

		internal static List<Item> Visible()
		{
			List<Item> items = new List<Item>();
			foreach (GameObject root in AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
				Walk(root, items);
			// UI on an overlay canvas comes after the world; then by camera depth, sorting order, farthest first, tree order.
			return items.Select((it, n) => (it, n)).OrderBy(p => p.it.ui ? 1 : 0).ThenBy(p => p.it.camDepth).ThenBy(p => p.it.order)
				.ThenByDescending(p => p.it.depth).ThenBy(p => p.n).Select(p => p.it).ToList();
		}

		static void Walk(GameObject g, List<Item> items)
		{
			if (!g.activeInHierarchy) return;
			Item it = ItemFor(g);
			if (it != null) items.Add(it);
			foreach (Transform c in g.transform.children.ToArray()) Walk(c.gameObject, items);
		}

		static Item ItemFor(GameObject g)
		{
			Graphic gr = g.GetComponents<Graphic>().FirstOrDefault(x => x.enabled);
			TextMesh tm = g.GetComponent<TextMesh>();
			Renderer r = g.GetComponents<Renderer>().FirstOrDefault(x => x.enabled);
			if (gr == null && r == null) return null;
			if (gr != null)
			{
				Canvas canvas = g.GetComponentInParent<Canvas>();
				if (canvas != null && !canvas.enabled) return null;
				// A nested canvas draws as its root canvas does: in its render mode, by its camera.
				Canvas root = canvas;
				for (Transform t = canvas?.transform.parent; t != null; t = t.parent) root = t.GetComponent<Canvas>() ?? root;
				Camera cam = root != null && root.renderMode != RenderMode.ScreenSpaceOverlay ? root.worldCamera ?? CameraFor(g.layer) : null;
				Item it = new Item { obj = g, ui = root == null || root.renderMode == RenderMode.ScreenSpaceOverlay, order = canvas?.sortingOrder ?? 0, camDepth = cam?.depth ?? 0 };
				it.screen = ToScreen(g.transform.position, it.ui ? null : cam);
				it.image = (gr as Image)?.sprite?.name;
				it.text = (gr as Text)?.text;
				if (g.transform is RectTransform rt)
				{
					Rect lr = rt.rect;
					Vector3 a = ToScreen(rt.TransformPoint(new Vector3(lr.xMin, lr.yMin, 0)), it.ui ? null : cam);
					Vector3 b = ToScreen(rt.TransformPoint(new Vector3(lr.xMax, lr.yMax, 0)), it.ui ? null : cam);
					it.rect = new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
				}
				return it;
			}
			// Drawn only by a camera that sees its layer (in a scene without cameras, at its world place).
			Camera c = CameraFor(g.layer);
			if (c == null && AllObjects().Any(o => o.GetComponent<Camera>() != null)) return null;
			Vector3 w = g.transform.position;
			return new Item
			{
				obj = g, screen = ToScreen(w, c), order = r.sortingOrder, camDepth = c?.depth ?? 0,
				depth = c == null ? w.z : Vector3.Dot(w - c.transform.position, c.transform.forward),
				image = r is SpriteRenderer sr ? sr.sprite?.name : r.sharedMaterial?.mainTexture?.name,
				text = tm?.text,
			};
		}

		static Vector3 ToScreen(Vector3 world, Camera cam) => cam == null ? world : cam.WorldToScreenPoint(world);

		// The enabled camera of highest depth that draws this layer.
		internal static Camera CameraFor(int layer) =>
			AllObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>())
				.Where(c => c != null && c.enabled && (c.cullingMask & (1 << layer)) != 0).OrderByDescending(c => c.depth).FirstOrDefault();
	}
}
