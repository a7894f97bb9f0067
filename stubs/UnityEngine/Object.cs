// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): only the members that src/ calls, run frame by frame by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int count;
		internal readonly int id = ++count;
		internal bool destroyed;
		public virtual string name { get; set; }

		// As in Unity, a destroyed object compares equal to null and is false as a bool.
		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }

		public static GameObject Instantiate(GameObject original) {
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(original, map);
			clone.name = original.name + "(Clone)";
			clone.transform.localPosition = original.transform.position;
			foreach (var pair in map) {
				if (pair.Key is Component c && !(c is Transform)) {
					CopyFields(c, (Component)pair.Value, map);
				}
			}
			Host.Refresh(clone);
			return clone;
		}

		static GameObject Clone(GameObject original, Dictionary<Object, Object> map) {
			var copy = new GameObject(original.name) { tag = original.tag };
			copy.activeSelf = original.activeSelf;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.components) {
				if (c is Transform) {
					continue;
				}
				var made = (Component)Activator.CreateInstance(c.GetType());
				made.gameObject = copy;
				copy.components.Add(made);
				map[c] = made;
			}
			foreach (Transform child in original.transform.children) {
				Clone(child.gameObject, map).transform.Attach(copy.transform);
			}
			return copy;
		}

		// Copies every field below Component; references into the original hierarchy point at the clones.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(from);
					if (value is Object o && map.TryGetValue(o, out Object inner)) {
						value = inner;
					}
					f.SetValue(to, value);
				}
			}
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) {
			if (obj != null) {
				Host.doomed.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj) {
			Host.DestroyNow(obj);
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which moves the object to a scene kept across scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) {
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		/// <summary>
		/// Any string is accepted, unlike Unity, which throws when a tag is set that the project
		/// has not defined.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Host.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (activeSelf != value) {
				activeSelf = value;
				Host.Refresh(this);
			}
		}

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			Host.Refresh(this);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T found) {
					return found;
				}
			}
			return default(T);
		}

		/// <summary>The first active object with that tag, in creation order.</summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			return Host.objects.Find(o => o.tag == tag && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Host.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		internal bool awoken, started, enabledCalled;
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		/// <summary>
		/// A plain field: changing it calls no OnEnable or OnDisable, unlike Unity's enabled
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal object wait;
		internal int frame;
		internal double resumeAt;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) {
			return Host.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName) {
			return Host.StartCoroutine(this, (IEnumerator)Host.Call(this, methodName));
		}

		public void StopAllCoroutines() {
			Host.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time) {
			Host.Invoke(this, methodName, time, -1);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Host.Invoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() {
			Host.CancelInvoke(this);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }
		public Vector3 lossyScale { get { return parent == null ? localScale : Scale(parent.lossyScale, localScale, false); } }

		/// <summary>World position: the parent's position plus its world scale times localPosition.</summary>
		public Vector3 position {
			// Rotation is not modelled, so unlike Unity no rotation enters the world position.
			get { return parent == null ? localPosition : parent.position + Scale(parent.lossyScale, localPosition, false); }
			set { localPosition = parent == null ? value : Scale(parent.lossyScale, value - parent.position, true); }
		}

		static Vector3 Scale(Vector3 s, Vector3 v, bool divide) {
			Func<float, float, float> f = (a, b) => divide ? (a == 0 ? 0 : b / a) : a * b;
			return new Vector3(f(s.x, v.x), f(s.y, v.y), f(s.z, v.z));
		}

		/// <summary>Keeps the world position, as Unity does.</summary>
		public void SetParent(Transform p) {
			Vector3 world = position;
			Attach(p);
			position = world;
			Host.Refresh(gameObject);
		}

		internal void Attach(Transform p) {
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}
	}
}
