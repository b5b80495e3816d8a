// Stand-in for the Unity engine's API: GameObject.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal string m_Tag = "Untagged";
		internal int m_Layer;
		internal bool m_ActiveSelf = true;
		// False for templates (placeholders from Resources and their children): they get no messages
		// and are not found by the Find functions, like prefab assets.
		internal bool m_InScene = true;
		internal bool m_DontDestroyOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true, true)
		{
		}

		internal GameObject(string name, bool inScene, bool register)
		{
			this.name = name;
			m_InScene = inScene;
			Transform t = new Transform();
			t.m_GameObject = this;
			m_Components.Add(t);
			if (register) PlayerLoop.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)m_Components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return m_Tag; }
			// Any string is kept in this stub, unlike Unity, which throws when the tag is not
			// defined in the project.
			set { m_Tag = value; }
		}

		public int layer
		{
			get { return m_Layer; }
			// Any value is stored in this stub, whereas Unity accepts only layers 0 to 31 and logs
			// an error otherwise.
			set { m_Layer = value; }
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_Parent)
					if (!t.gameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		// Receives messages: in the scene, active, not destroyed.
		internal bool IsLive
		{
			get { return !m_Destroyed && m_InScene && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			RefreshTree();
		}

		internal void CollectTree(List<GameObject> list)
		{
			list.Add(this);
			foreach (Transform child in transform.m_Children) child.gameObject.CollectTree(list);
		}

		internal void RefreshTree()
		{
			List<GameObject> all = new List<GameObject>();
			CollectTree(all);
			foreach (GameObject go in all) go.RefreshComponents();
		}

		internal void RefreshComponents()
		{
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) mb.Refresh();
			}
		}

		internal void DestroyTree()
		{
			if (m_Destroyed) return;
			List<GameObject> all = new List<GameObject>();
			CollectTree(all);
			foreach (GameObject go in all)
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour) ((MonoBehaviour)c).Disable();
			foreach (GameObject go in all)
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.m_Awakened && !mb.m_Destroyed) mb.CallMessage("OnDestroy");
				}
			Transform t = transform;
			if (t.m_Parent != null)
			{
				RemoveRef(t.m_Parent.m_Children, t);
				t.m_Parent = null;
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
				}
				go.m_Destroyed = true;
			}
		}

		// ---- Components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1 })
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
			Component c = (Component)NewInstance(componentType);
			c.m_GameObject = this;
			m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				ApplySerializedDefaults(mb, 0);
				PlayerLoop.behaviours.Add(mb);
				mb.Refresh();
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in m_Components)
				if (c is T) found.Add((T)(object)c);
			return found.ToArray();
		}

		// Depth first, this object first; only active objects.
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in transform.m_Children)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		// Only active objects.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			AddComponentsInChildren(found);
			return found.ToArray();
		}

		private void AddComponentsInChildren<T>(List<T> found)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in m_Components)
				if (c is T) found.Add((T)(object)c);
			foreach (Transform child in transform.m_Children) child.gameObject.AddComponentsInChildren(found);
		}

		// Unity 4 shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// ---- Messages ----

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				// Inactive objects still get the message in this stub, unlike Unity, which sends
				// no messages to inactive objects.
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = MonoBehaviour.FindMethod(mb.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				mb.Call(m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- Find ----

		public static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in FindObjectsOfType<GameObject>())
			{
				if (go.m_Name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.m_Parent;
					match = t != null && t.gameObject.m_Name == path[i];
				}
				if (match && (!fromRoot || t.m_Parent == null)) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Array.Find(FindObjectsOfType<GameObject>(), go => go.m_Tag == tag);
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Array.FindAll(FindObjectsOfType<GameObject>(), go => go.m_Tag == tag);
		}
	}
}
