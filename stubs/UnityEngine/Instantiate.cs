// Stand-in for the Unity engine's Instantiate: copies a whole hierarchy as the engine's serializer
// would. Public and [SerializeField] fields are copied, arrays, lists and [Serializable] classes
// deeply; references into the copied hierarchy point at the copy, others stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static partial class Engine {
		internal static Object Instantiate (Object original, Vector3? position, Quaternion? rotation) {
			GameObject source = original as GameObject;
			if (source == null) source = ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
			foreach (GameObject g in Tree(copy))
				foreach (Component c in g.components.ToArray()) Added(c);
			return map[original];
		}

		static GameObject CopyTree (GameObject source, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(source.name);
			g.tag = source.tag;
			g.activeSelf = source.activeSelf;
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			if (parent != null) {
				g.transform.parentTransform = parent;
				parent.children.Add(g.transform);
			}
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		static void CopyFields (object from, object to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
					object v;
					if (Copy(f.GetValue(from), map, out v)) f.SetValue(to, v);
				}
			}
		}

		// False when the engine would not keep the value: the copy then keeps its own start value.
		static bool Copy (object value, Dictionary<Object, Object> map, out object result) {
			result = value;
			// A null field of a [Serializable] class stays null in the copy. Unity's serializer
			// would give the copy a new default instance instead.
			if (value == null || value is string) return true;
			Type type = value.GetType();
			Object o = value as Object;
			if (o != null) {
				Object mapped;
				if (map.TryGetValue(o, out mapped)) result = mapped;
				return true;
			}
			// Every struct value is kept here, even a custom struct without [Serializable] that
			// Unity's serializer would skip.
			if (type.IsValueType) return true;
			if (type.IsArray) {
				Array a = (Array)value, n = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) {
					object e;
					if (Copy(a.GetValue(i), map, out e)) n.SetValue(e, i);
				}
				result = n;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) {
					object e;
					n.Add(Copy(item, map, out e) ? e : null);
				}
				result = n;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly) {
				result = Activator.CreateInstance(type, true);
				CopyFields(value, result, map);
				return true;
			}
			return false;
		}
	}
}
