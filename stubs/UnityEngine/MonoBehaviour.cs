// Stand-in for the Unity engine's API: MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awakened;
		internal bool m_EnabledCalled;
		internal bool m_Started;
		internal bool m_StartQueued;
		internal List<Coroutine> m_Coroutines;

		// ---- Lifecycle ----

		internal override void EnabledChanged()
		{
			Refresh();
		}

		// Brings the messages up to date with the object's state: Awake once when first live, OnEnable
		// and OnDisable as the behaviour comes and goes, Start queued for the next frame.
		internal void Refresh()
		{
			if (m_Destroyed || m_GameObject == null) return;
			bool live = m_GameObject.IsLive;
			if (live && !m_Awakened)
			{
				m_Awakened = true;
				CallMessage("Awake");
				if (m_Destroyed) return;
				live = m_GameObject.IsLive;
			}
			if (!live) StopAllCoroutines();
			bool want = live && enabled;
			if (want && !m_EnabledCalled)
			{
				m_EnabledCalled = true;
				if (!m_Started && !m_StartQueued)
				{
					m_StartQueued = true;
					PlayerLoop.startQueue.Add(this);
				}
				CallMessage("OnEnable");
			}
			else if (!want && m_EnabledCalled)
			{
				Disable();
			}
		}

		internal void Disable()
		{
			if (!m_EnabledCalled) return;
			m_EnabledCalled = false;
			CallMessage("OnDisable");
		}

		// ---- Messages found by reflection ----

		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// A message with no parameter (OnLevelWasLoaded: one int; OnTriggerEnter/Stay/Exit: one
		// Collider), any access, declared on the script or a base script.
		internal static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!s_Messages.TryGetValue(type, out cache)) s_Messages[type] = cache = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!cache.TryGetValue(name, out m)) cache[name] = m = FindMethod(type, name, name == "OnLevelWasLoaded" || name.StartsWith("OnTrigger") ? 1 : 0);
			return m;
		}

		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) return m;
			}
			return null;
		}

		// The method SendMessage calls: one that takes the value, else one with no parameter.
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo none = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
					if (ps.Length == 0 && none == null) none = m;
				}
			}
			return none;
		}

		internal void CallMessage(string name, params object[] args)
		{
			MethodInfo m = FindMessage(GetType(), name);
			if (m != null) Call(m, args);
		}

		// Calls a script method; an exception is logged and the game goes on, as in the engine.
		// A method that returns IEnumerator runs as a coroutine, which is returned.
		internal Coroutine Call(MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(this, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
				return null;
			}
			IEnumerator routine = result as IEnumerator;
			return routine != null ? StartCoroutine(routine) : null;
		}

		// ---- Invoke ----

		public void Invoke(string methodName, float time)
		{
			PlayerLoop.invokes.Add(new PlayerLoop.InvokeCall(this, methodName, Time.s_Time + time, -1f));
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.invokes.Add(new PlayerLoop.InvokeCall(this, methodName, Time.s_Time + time, repeatRate));
		}

		public void CancelInvoke(string methodName)
		{
			foreach (PlayerLoop.InvokeCall c in PlayerLoop.invokes)
				if (c.owner == (object)this && c.method == methodName) c.cancelled = true;
		}

		// ---- Coroutines ----

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = FindMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Call(m, m.GetParameters().Length == 0 ? null : new object[] { value });
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (m_GameObject == null || !m_GameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}

		public void StopAllCoroutines()
		{
			if (m_Coroutines == null) return;
			foreach (Coroutine c in m_Coroutines) c.m_Done = true;
			m_Coroutines.Clear();
		}
	}
}
