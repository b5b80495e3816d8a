// Stand-in for the Unity engine's API: Object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		// Set when the object is destroyed; from then on it compares equal to null.
		internal bool m_Destroyed;

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get
			{
				Component c = this as Component;
				if (c != null && c.m_GameObject != null) return c.m_GameObject.m_Name;
				return m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && c.m_GameObject != null) c.m_GameObject.m_Name = value;
				else m_Name = value;
			}
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o is null && other != null) return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			// Hashes by reference here; Unity returns the object's instance ID.
			return RuntimeHelpers.GetHashCode(this);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || x.m_Destroyed;
			bool yNull = y is null || y.m_Destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !(exists is null) && !exists.m_Destroyed;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, true, position, rotation);
		}

		private static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
			if (srcRoot == null)
			{
				// A plain asset (material, texture, ...): a field copy.
				Object copy = (Object)NewInstance(original.GetType());
				Dictionary<Object, Object> none = new Dictionary<Object, Object>();
				CopyFields(original, copy, none, 0);
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(srcRoot, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				CopyFields(p.Key, p.Value, map, 0);
				if (p.Value is MonoBehaviour) ApplySerializedDefaults(p.Value, 0);
			}
			root.m_Name = srcRoot.m_Name + "(Clone)";
			root.transform.m_LocalPosition = place ? position : srcRoot.transform.position;
			root.transform.m_LocalRotation = place ? rotation : srcRoot.transform.rotation;
			List<GameObject> all = new List<GameObject>();
			root.CollectTree(all);
			foreach (GameObject go in all) PlayerLoop.objects.Add(go);
			foreach (KeyValuePair<Component, Component> p in pairs)
				if (p.Value is MonoBehaviour) PlayerLoop.behaviours.Add((MonoBehaviour)p.Value);
			foreach (GameObject go in all) go.RefreshComponents();
			return map[original];
		}

		private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.m_Name, true, false);
			go.m_Tag = src.m_Tag;
			go.m_Layer = src.m_Layer;
			go.m_ActiveSelf = src.m_ActiveSelf;
			Transform st = src.transform, t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			if (parent != null)
			{
				t.m_Parent = parent;
				parent.m_Children.Add(t);
			}
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform) continue;
				Component copy = (Component)NewInstance(c.GetType());
				copy.m_GameObject = go;
				go.m_Components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_Children) CloneTree(child.gameObject, t, map, pairs);
			return go;
		}

		internal static object NewInstance(Type type)
		{
			if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		// Field copy as the engine's serializer does it. Scripts: public fields of serializable types.
		// Stand-in types (this assembly and the plugin stand-ins): every field. References to objects
		// in the copied hierarchy go to the copies; arrays, lists and serializable classes are copied;
		// other references (dictionaries, delegates, ...) keep the new object's own value.
		private static readonly object Keep = new object();

		private static readonly Dictionary<Type, KeyValuePair<FieldInfo, bool>[]> s_CopiedFields = new Dictionary<Type, KeyValuePair<FieldInfo, bool>[]>();

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (KeyValuePair<FieldInfo, bool> f in CopiedFields(src.GetType()))
			{
				object v = CloneValue(f.Key.GetValue(src), f.Key.FieldType, map, f.Value, depth);
				if (v != Keep) f.Key.SetValue(dst, v);
			}
		}

		// The fields a copy takes over, each with whether its declaring type is a stand-in.
		private static KeyValuePair<FieldInfo, bool>[] CopiedFields(Type type)
		{
			KeyValuePair<FieldInfo, bool>[] cached;
			if (s_CopiedFields.TryGetValue(type, out cached)) return cached;
			List<KeyValuePair<FieldInfo, bool>> list = new List<KeyValuePair<FieldInfo, bool>>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour) || t == typeof(GameObject) || t == typeof(Transform)) continue;
				bool all = IsStandIn(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized) continue;
					// A script's private fields marked [SerializeField] are skipped here, while
					// Unity's serializer copies them.
					if (!all && (!f.IsPublic || f.IsInitOnly)) continue;
					list.Add(new KeyValuePair<FieldInfo, bool>(f, all));
				}
			}
			return s_CopiedFields[type] = list.ToArray();
		}

		private static bool IsStandIn(Type t)
		{
			Assembly a = t.Assembly;
			return a == typeof(Object).Assembly || a.GetName().Name == "Plugins";
		}

		private static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, bool all, int depth)
		{
			if (typeof(Delegate).IsAssignableFrom(declared)) return Keep;
			if (!all && (declared == typeof(object) || declared.IsInterface)) return Keep;
			if (v == null) return null;
			Object o = v as Object;
			if (!(o is null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return v;
			if (depth > 7) return Keep;
			if (t.IsArray)
			{
				if (t.GetArrayRank() != 1) return all ? v : Keep;
				Array src = (Array)v;
				Type et = t.GetElementType();
				Array copy = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object e = CloneValue(src.GetValue(i), et, map, all, depth + 1);
					if (e != Keep) copy.SetValue(e, i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				Type et = t.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in src)
				{
					object c = CloneValue(e, et, map, all, depth + 1);
					copy.Add(c == Keep ? null : c);
				}
				return copy;
			}
			if (all && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary src = (IDictionary)v;
				Type[] args = t.GetGenericArguments();
				IDictionary copy = (IDictionary)Activator.CreateInstance(t, t.GetProperty("Comparer").GetValue(v));
				foreach (DictionaryEntry e in src)
				{
					object k = CloneValue(e.Key, args[0], map, all, depth + 1);
					object c = CloneValue(e.Value, args[1], map, all, depth + 1);
					if (k != Keep) copy[k] = c == Keep ? null : c;
				}
				return copy;
			}
			bool standIn = IsStandIn(t);
			bool system = t.Assembly == typeof(object).Assembly;
			if (t.IsValueType && (standIn || system)) return v;
			if (!t.IsGenericType && !system && (standIn || t.IsSerializable))
			{
				object obj = NewInstance(t);
				CopyFields(v, obj, map, depth + 1);
				return obj;
			}
			return all && t.IsValueType ? v : Keep;
		}

		// ---- Serialised defaults ----

		// What the engine's serializer gives the fields it holds (public, not static, readonly or
		// [NonSerialized]) that are null: a string "", an array or List<T> of a serializable type an
		// empty one, a [Serializable] class (not an engine object) a new instance whose own such
		// fields get the same, down to the serializer's depth limit of 7. Null elements of arrays and
		// lists of such classes get an instance too.
		private const int SerializeDepthLimit = 7;

		private static readonly Dictionary<Type, FieldInfo[]> s_SerializedFields = new Dictionary<Type, FieldInfo[]>();

		internal static void ApplySerializedDefaults(object obj, int depth)
		{
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				Type ft = f.FieldType;
				object v = f.GetValue(obj);
				if (ft == typeof(string))
				{
					if (v == null) f.SetValue(obj, "");
					continue;
				}
				Type et = SerializedElement(ft);
				if (et != null)
				{
					if (v == null) f.SetValue(obj, v = ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
					if (!IsSerializedClass(et) || depth >= SerializeDepthLimit) continue;
					IList list = (IList)v;
					for (int i = 0; i < list.Count; i++)
					{
						if (list[i] == null) list[i] = NewInstance(et);
						ApplySerializedDefaults(list[i], depth + 1);
					}
					continue;
				}
				if (depth >= SerializeDepthLimit) continue;
				if (v == null) f.SetValue(obj, v = NewInstance(ft));
				ApplySerializedDefaults(v, depth + 1);
			}
		}

		// The fields given defaults: strings, arrays and lists of serializable types, serializable classes.
		private static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] cached;
			if (s_SerializedFields.TryGetValue(type, out cached)) return cached;
			List<FieldInfo> list = new List<FieldInfo>();
			// Private fields marked [SerializeField] get no defaults here, though Unity's
			// serializer holds them too.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.IsInitOnly || f.IsNotSerialized) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string) || SerializedElement(ft) != null || IsSerializedClass(ft)) list.Add(f);
			}
			return s_SerializedFields[type] = list.ToArray();
		}

		// The element type of a one-dimensional array or a List<T> the serializer holds, else null.
		private static Type SerializedElement(Type t)
		{
			Type et = null;
			if (t.IsArray && t.GetArrayRank() == 1) et = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) et = t.GetGenericArguments()[0];
			if (et == null) return null;
			bool held = et.IsPrimitive || et.IsEnum || et == typeof(string) || typeof(Object).IsAssignableFrom(et)
				|| (et.IsValueType && IsStandIn(et)) || IsSerializedClass(et);
			return held ? et : null;
		}

		private static bool IsSerializedClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && !t.IsArray && t.IsSerializable
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.Assembly != typeof(object).Assembly;
		}

		// ---- Destroy ----

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			PlayerLoop.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj, 0f);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.DestroyTree();
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
					return;
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					mb.Disable();
					if (mb.m_Awakened && !mb.m_Destroyed) mb.CallMessage("OnDestroy");
					mb.StopAllCoroutines();
				}
				if (c.m_GameObject != null) RemoveRef(c.m_GameObject.m_Components, c);
			}
			obj.m_Destroyed = true;
		}

		// List.Remove compares with Equals, under which destroyed objects all equal null.
		internal static void RemoveRef<T>(List<T> list, T item) where T : Object
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in PlayerLoop.objects)
			{
				if (!go.IsLive) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_Components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.m_DontDestroyOnLoad = true;
		}
	}
}
