// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Plain C# objects; Engine runs their messages frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object equals null, as in the engine.
		static bool IsNull (Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull(o); }
		/// <summary>
		/// Equals compares references only, so a destroyed object is not Equals to null. In Unity,
		/// Equals follows the same null rule as ==.
		/// </summary>
		public override bool Equals (object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode () { return base.GetHashCode(); }
		public override string ToString () { return name; }

		public static void Destroy (Object o) { Engine.Destroy(o, 0f); }
		public static void Destroy (Object o, float t) { Engine.Destroy(o, t); }
		public static void DontDestroyOnLoad (Object o) {
			GameObject go = o as GameObject;
			if (o is Component) go = ((Component)o).gameObject;
			if (go != null) go.keep = true;
		}
		public static Object Instantiate (Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			return Engine.Instantiate(original, position, rotation);
		}
		public static Object[] FindObjectsOfType (Type type) { return Engine.FindObjectsOfType(type); }
	}

	public sealed class GameObject : Object {
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool activeSelf = true;
		[NonSerialized] internal bool keep;
		[NonSerialized] Transform t;

		public GameObject (string name) {
			this.name = name;
			tag = "Untagged";
			t = new Transform();
			Attach(t);
			Engine.objects.Add(this);
		}

		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag { get; set; }
		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (t.parent == null || t.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive (bool value) {
			if (activeSelf == value) return;
			List<GameObject> tree = Engine.Tree(this);
			List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
			activeSelf = value;
			Engine.ActivationChanged(tree, before);
		}

		internal void Attach (Component c) {
			c.go = this;
			components.Add(c);
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent (Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent (string type) {
			foreach (Component c in components)
				if (c.GetType().Name == type) return c;
			return null;
		}
		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent (string type) { return AddComponent(Engine.FindType(type)); }
		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Added(c);
			return c;
		}

		public void SendMessage (string method) { Engine.SendMessage(this, method, null, false); }
		public void SendMessage (string method, object value) { Engine.SendMessage(this, method, value, true); }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		/// <summary>
		/// Only the object's own name is compared. Unity's Find also accepts a path with '/' to
		/// reach a child, which this stub never matches.
		/// </summary>
		public static GameObject Find (string name) {
			foreach (GameObject g in Engine.objects)
				if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool active { get { return go.active; } set { go.active = value; } }

		public T GetComponent<T> () where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent (Type type) { return go.GetComponent(type); }
		public Component GetComponent (string type) { return go.GetComponent(type); }
		public T[] GetComponents<T> () where T : Component { return go.components.OfType<T>().ToArray(); }
		public void SendMessage (string method) { go.SendMessage(method); }
		public void SendMessage (string method, object value) { go.SendMessage(method, value); }

		public Rigidbody rigidbody { get { return go.GetComponent<Rigidbody>(); } }
		public Collider collider { get { return go.GetComponent<Collider>(); } }
		public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public Animation animation { get { return go.GetComponent<Animation>(); } }
	}

	public class Behaviour : Component {
		[SerializeField] bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;

		public void Invoke (string method, float time) { Engine.Schedule(this, method, null, time); }
		public Coroutine StartCoroutine (IEnumerator routine) {
			Engine.Schedule(this, null, routine, 0f);
			// The returned Coroutine is not tied to the routine. Unity's handle can be yielded to
			// wait until that coroutine finishes.
			return new Coroutine();
		}
	}

	public class Transform : Component, IEnumerable {
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[NonSerialized] public Vector3 localPosition;
		[NonSerialized] public Quaternion localRotation = Quaternion.identity;
		[NonSerialized] public Vector3 localScale = Vector3.one;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}
		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// Keeps the world position and rotation, as the engine does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				List<GameObject> tree = Engine.Tree(gameObject);
				List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Engine.ActivationChanged(tree, before);
			}
		}

		public Vector3 TransformPoint (Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
		}
		public Vector3 InverseTransformDirection (Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Rotate (Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
		public void Rotate (float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void LookAt (Transform target) { LookAt(target.position); }
		public void LookAt (Vector3 target) {
			Vector3 d = target - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		public IEnumerator GetEnumerator () { return children.ToArray().GetEnumerator(); }
	}
}
