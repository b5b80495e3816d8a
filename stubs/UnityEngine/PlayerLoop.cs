// Stand-in for the Unity engine's player loop: the stand-in's own driver (not Unity API), called by
// the player program and by tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		// Set by Application.Quit; the player program stops when it sees it.
		public static bool QuitRequested { get; set; }

		private static string s_PersistentDataPath;

		// The folder behind Application.persistentDataPath: env PERSISTENT_DATA_PATH, else a folder
		// named after the program under the user's local application data.
		public static string PersistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(path))
					{
						string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
						if (string.IsNullOrEmpty(local)) local = Path.GetTempPath();
						Assembly entry = Assembly.GetEntryAssembly();
						// Unity builds persistentDataPath from the company and product names set
						// for the player, so this folder is not where Unity would put it.
						path = Path.Combine(local, entry != null ? entry.GetName().Name : "Player");
					}
					s_PersistentDataPath = path;
				}
				return s_PersistentDataPath;
			}
			set { s_PersistentDataPath = value; }
		}

		// ---- Input feed ----

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) Input.s_Held.Add(key);
			else Input.s_Held.Remove(key);
		}

		public static void SetMouseButton(int button, bool down)
		{
			if (button >= 0 && button < Input.s_Mouse.Length) Input.s_Mouse[button] = down;
		}

		public static void SetAxis(string axisName, float value)
		{
			Input.s_Axes[axisName] = value;
		}

		// ---- Bookkeeping (internal) ----

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingLoad;
		internal static bool inFixedUpdate;
		internal static bool inEndOfFrame;
		private static bool s_QuitSent;

		internal sealed class InvokeCall
		{
			internal readonly MonoBehaviour owner;
			internal readonly string method;
			internal double time;
			internal readonly float rate;
			internal bool cancelled;

			internal InvokeCall(MonoBehaviour owner, string method, double time, float rate)
			{
				this.owner = owner;
				this.method = method;
				this.time = time;
				this.rate = rate;
			}
		}

		// ---- One frame ----

		// Runs one frame of deltaTime seconds (unscaled): due Start()s, FixedUpdate (in fixedDeltaTime
		// steps, each followed by the trigger messages), Update, due Invokes, coroutines, LateUpdate,
		// due Destroys, OnGUI, end-of-frame coroutines, OnApplicationQuit after Application.Quit, then
		// a level load asked for by Application.LoadLevel or LoadLevelAsync.
		public static void Frame(float deltaTime)
		{
			Time.s_FrameCount++;
			Time.s_DeltaTime = deltaTime * Time.s_TimeScale;
			Time.s_Time += Time.s_DeltaTime;
			Time.s_RealTime += deltaTime;
			Time.s_LevelTime += Time.s_DeltaTime;
			Input.BeginFrame();

			RunStarts();

			if (Time.s_FixedDeltaTime > 0f)
			{
				inFixedUpdate = true;
				try
				{
					// This catch-up loop has no limit: a long frame runs as many FixedUpdate steps
					// as fit before Time.s_Time. Unity caps how far one frame may advance with
					// Time.maximumDeltaTime. For example, with fixedDeltaTime 0.02, a 1-second
					// frame here runs about 50 steps.
					while (Time.s_FixedTime + Time.s_FixedDeltaTime <= Time.s_Time)
					{
						Time.s_FixedTime += Time.s_FixedDeltaTime;
						SendToRunning("FixedUpdate");
						Rigidbody.Step();
						TriggerContacts.Step();
					}
				}
				finally
				{
					inFixedUpdate = false;
				}
			}

			SendToRunning("Update");

			foreach (InvokeCall call in invokes.ToArray())
			{
				if (call.cancelled) continue;
				if (call.owner.m_Destroyed)
				{
					call.cancelled = true;
					continue;
				}
				if (Time.s_Time < call.time) continue;
				if (call.rate > 0f) call.time += call.rate;
				else call.cancelled = true;
				MethodInfo m = MonoBehaviour.FindMethod(call.owner.GetType(), call.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.method + " couldn't be called.");
				else call.owner.Call(m, null);
			}
			invokes.RemoveAll(c => c.cancelled);

			foreach (Coroutine c in coroutines.ToArray()) c.Poll(false);

			SendToRunning("LateUpdate");

			RunDestroys();

			SendToRunning("OnGUI");

			inEndOfFrame = true;
			try
			{
				foreach (Coroutine c in coroutines.ToArray()) c.Poll(true);
			}
			finally
			{
				inEndOfFrame = false;
			}

			RunDestroys();

			if (QuitRequested && !s_QuitSent)
			{
				s_QuitSent = true;
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (!mb.m_Destroyed && mb.m_Awakened && mb.m_GameObject.m_InScene) mb.CallMessage("OnApplicationQuit");
				PlayerPrefs.Save();
			}

			if (pendingLevel != null)
			{
				string level = pendingLevel;
				AsyncOperation load = pendingLoad;
				pendingLevel = null;
				pendingLoad = null;
				LoadLevelNow(level);
				if (load != null) load.isDone = true;
			}

			objects.RemoveAll(o => o.m_Destroyed);
			behaviours.RemoveAll(b => b.m_Destroyed);
			coroutines.RemoveAll(c => c.m_Done);
		}

		// Start runs once, before the first Update, for behaviours that are enabled at that time.
		private static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour[] due = startQueue.ToArray();
				startQueue.Clear();
				foreach (MonoBehaviour mb in due)
				{
					mb.m_StartQueued = false;
					if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledCalled) continue;
					mb.m_Started = true;
					mb.CallMessage("Start");
				}
			}
		}

		private static void SendToRunning(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnabledCalled) continue;
				mb.CallMessage(message);
			}
		}

		private static void RunDestroys()
		{
			while (true)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < pendingDestroy.Count; i++)
				{
					if (pendingDestroy[i].Value > Time.s_Time) continue;
					due.Add(pendingDestroy[i].Key);
					pendingDestroy.RemoveAt(i--);
				}
				if (due.Count == 0) return;
				foreach (Object o in due) Object.DestroyNow(o);
			}
		}

		// Destroys every root object not kept by DontDestroyOnLoad, then tells the survivors.
		private static void LoadLevelNow(string name)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.m_Destroyed && go.m_InScene && go.transform.m_Parent == null && !go.m_DontDestroyOnLoad) go.DestroyTree();
			if (!Application.s_Levels.Contains(name)) Application.s_Levels.Add(name);
			Application.s_LevelName = name;
			Time.s_LevelTime = 0;
			int index = Application.loadedLevel;
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject.IsLive) mb.CallMessage("OnLevelWasLoaded", index);
		}

		// Destroys every object (OnDisable/OnDestroy run) and clears the clocks, input, level, screen
		// and the preference and resource caches. The preference file stays.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null) go.DestroyTree();
			foreach (GameObject go in objects) go.m_Destroyed = true;
			objects.Clear();
			behaviours.Clear();
			startQueue.Clear();
			foreach (Coroutine c in coroutines) c.m_Done = true;
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			pendingLevel = null;
			pendingLoad = null;
			TriggerContacts.Reset();
			inFixedUpdate = false;
			inEndOfFrame = false;
			QuitRequested = false;
			s_QuitSent = false;
			Time.s_Time = 0;
			Time.s_FixedTime = 0;
			Time.s_RealTime = 0;
			Time.s_LastRealRead = 0f;
			Time.s_LevelTime = 0;
			Time.s_DeltaTime = 0f;
			Time.s_TimeScale = 1f;
			Time.s_FixedDeltaTime = 0.02f;
			Time.s_FrameCount = 0;
			Input.Clear();
			PlayerPrefs.Forget();
			Resources.Forget();
			Application.Reset();
			Screen.Reset();
			Social.Active = null;
		}
	}
}
