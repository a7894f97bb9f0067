// Stand-in host (not Unity API): plays the part of Unity's player loop for the scripts, one frame
// per Step: Start, FixedUpdate, trigger contacts, Update, coroutines, Invoke, then deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		class Invocation {
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
			internal bool cancelled;
		}

		const double Epsilon = 1e-5;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> doomed = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(BoxCollider2D, BoxCollider2D)> contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
		static Vector2? nextTouch;
		internal static Vector2? touch;
		internal static double now;
		internal static bool quit;
		static int frame;

		/// <summary>A touch that begins on the next frame, at a screen point (world units here).</summary>
		public static void Touch(Vector2 at) {
			nextTouch = at;
		}

		/// <summary>Steps frames until the frame in which Application.Quit was called has ended.</summary>
		public static void Run() {
			do {
				Step(1f / 60);
			} while (!quit);
		}

		/// <summary>Destroys every object and clears time, PlayerPrefs, input and the quit request.</summary>
		public static void Reset() {
			foreach (GameObject o in objects.ToArray()) {
				Kill(o);
			}
			objects.Clear();
			doomed.Clear();
			coroutines.Clear();
			invocations.Clear();
			contacts.Clear();
			nextTouch = touch = null;
			now = 0;
			frame = 0;
			quit = false;
			Time.timeScale = 1;
			Time.deltaTime = 0;
			PlayerPrefs.DeleteAll();
			Random.generator = new System.Random(1);
		}

		public static void Step(float seconds) {
			frame++;
			Time.deltaTime = seconds * Time.timeScale;
			now += Time.deltaTime;
			touch = nextTouch;
			nextTouch = null;
			List<MonoBehaviour> pending;
			while ((pending = Behaviours().Where(b => !b.started && Live(b)).ToList()).Count > 0) {
				foreach (MonoBehaviour b in pending) {
					if (!b.started && Live(b)) {
						b.started = true;
						Call(b, "Start");
					}
				}
			}
			// FixedUpdate runs once per Step whatever the step length, unlike Unity, which calls
			// it at a fixed timestep and so zero, one or several times per frame.
			Send("FixedUpdate");
			Contacts();
			Send("Update");
			foreach (Coroutine c in coroutines.ToArray()) {
				if (!c.done && c.owner.destroyed) {
					c.done = true;
				}
				if (!c.done && frame > c.frame && (!(c.wait is WaitForSeconds) || now + Epsilon >= c.resumeAt)) {
					Advance(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
			foreach (Invocation i in invocations.ToArray()) {
				while (!i.cancelled && !i.owner.destroyed && now + Epsilon >= i.due) {
					Call(i.owner, i.method);
					i.cancelled |= i.rate <= 0;
					i.due += i.rate;
				}
			}
			invocations.RemoveAll(i => i.cancelled || i.owner.destroyed);
			while (doomed.Count > 0) {
				Object o = doomed[0];
				doomed.RemoveAt(0);
				DestroyNow(o);
			}
			touch = null;
		}

		static IEnumerable<MonoBehaviour> Behaviours() {
			return objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<MonoBehaviour>();
		}

		/// <summary>The enabled components of type T on active objects, in creation order.</summary>
		internal static IEnumerable<T> Active<T>() where T : Behaviour {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).Where(c => c.enabled);
		}

		static bool Live(MonoBehaviour b) {
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		static void Send(string method) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && Live(b)) {
					Call(b, method);
				}
			}
		}

		/// <summary>Each pair of active 2D boxes that begins to overlap this frame: OnTriggerEnter2D on both objects.</summary>
		static void Contacts() {
			// Only BoxCollider2D pairs are tested, with no Rigidbody2D or trigger flag needed, and
			// only OnTriggerEnter2D is sent; Unity needs a Rigidbody2D and a trigger collider in
			// the pair and also sends stay and exit messages.
			BoxCollider2D[] boxes = Active<BoxCollider2D>().ToArray();
			var touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Length; i++) {
				for (int j = i + 1; j < boxes.Length; j++) {
					if (boxes[i].Overlaps(boxes[j])) {
						touching.Add((boxes[i], boxes[j]));
					}
				}
			}
			foreach (var (a, b) in touching.Where(p => !contacts.Contains(p)).ToList()) {
				Trigger(a.gameObject, b);
				Trigger(b.gameObject, a);
			}
			contacts = touching;
		}

		static void Trigger(GameObject go, Collider2D other) {
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (!b.destroyed) {
					Call(b, "OnTriggerEnter2D", other);
				}
			}
		}

		/// <summary>Awake, OnEnable and OnDisable for a GameObject and its children after a change of activity.</summary>
		internal static void Refresh(GameObject go) {
			bool active = go.activeInHierarchy;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (active && !b.awoken) {
					b.awoken = true;
					Call(b, "Awake");
				}
				if (active && b.enabled && !b.enabledCalled && !b.destroyed) {
					b.enabledCalled = true;
					Call(b, "OnEnable");
				} else if (!active && b.enabledCalled) {
					b.enabledCalled = false;
					StopCoroutines(b);
					Call(b, "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				Refresh(child.gameObject);
			}
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) {
				return;
			}
			if (obj is GameObject go) {
				go.SetActive(false);
				go.transform.Attach(null);
				Kill(go);
			} else if (obj is Component c) {
				if (c is MonoBehaviour b && b.enabledCalled) {
					b.enabledCalled = false;
					StopCoroutines(b);
					Call(b, "OnDisable");
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		static void Kill(GameObject go) {
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) {
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children) {
				Kill(child.gameObject);
			}
		}

		/// <summary>Calls a method of the behaviour by name, private ones too; as in Unity an exception is logged, not thrown.</summary>
		internal static object Call(MonoBehaviour b, string name, params object[] args) {
			if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m)) {
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				}
				methods[(b.GetType(), name)] = m;
			}
			try {
				return m?.Invoke(b, args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine { owner = owner, routine = routine, done = routine == null };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c) {
			try {
				if (!c.done && !c.routine.MoveNext()) {
					c.done = true;
				}
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				c.done = true;
			}
			c.wait = c.done ? null : c.routine.Current;
			c.frame = frame;
			c.resumeAt = now + ((c.wait as WaitForSeconds)?.seconds ?? 0);
		}

		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine c in coroutines.Where(c => ReferenceEquals(c.owner, owner))) {
				c.done = true;
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time, float rate) {
			invocations.Add(new Invocation { owner = owner, method = method, due = now + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner) {
			foreach (Invocation i in invocations.Where(i => ReferenceEquals(i.owner, owner))) {
				i.cancelled = true;
			}
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// A yield of this resumes like a yield of null, on the next frame after Update, unlike Unity,
	/// which resumes it at the end of the same frame.
	/// </summary>
	public class WaitForEndOfFrame {
	}
}
