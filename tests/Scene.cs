using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Shared test set-up: an empty scene with its own persistentDataPath, game statics back at their start,
/// objects built as a scene holds them, and frames.
/// </summary>
static class Scene
{
	public static string New()
	{
		PlayerLoop.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));
		PlayerLoop.PersistentDataPath = dir;
		WorldState.Instance.Clear();
		// Handlers that objects of an earlier test left on the game's static events (some scripts,
		// e.g. DynamicDarkness, never unsubscribe) are dropped.
		foreach (var f in typeof(events_manager).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
		{
			Delegate d = f.GetValue(null) as Delegate;
			if (d == null) continue;
			foreach (Delegate h in d.GetInvocationList())
				if (h.Target is UnityEngine.Object o && o == null) d = Delegate.Remove(d, h);
			f.SetValue(null, d);
		}
		Game.SetPauseState(Game.State.Unpaused);
		return dir;
	}

	/// <summary>A new active GameObject holding T, with an optional tag.</summary>
	public static T Add<T>(string name, string tag = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		return go.AddComponent<T>();
	}

	public static void Frames(int n, float dt = 0.02f)
	{
		for (int i = 0; i < n; i++) PlayerLoop.Frame(dt);
	}

	/// <summary>Holds the key down for one frame, then lets it go for one frame.</summary>
	public static void Press(KeyCode key)
	{
		PlayerLoop.SetKey(key, true);
		PlayerLoop.Frame(0.02f);
		PlayerLoop.SetKey(key, false);
		PlayerLoop.Frame(0.02f);
	}

	/// <summary>A V1 scripted object (access, action and receiver) holding the node T.</summary>
	public static T Node<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.AddComponent<DMObjectAccess>();
		go.AddComponent<DMObjectAction>();
		go.AddComponent<DMObjectReceiver>();
		return go.AddComponent<T>();
	}

	/// <summary>Uses an object made by Node, as the player's use reaches its receiver.</summary>
	public static void Use(Component node)
	{
		node.GetComponent<DMObjectReceiver>().beenCalled(false, false);
	}

	/// <summary>A level's managers as a scene holds them: the main camera beside the path, light and
	/// grid managers under one parent.</summary>
	public static GameObject Managers()
	{
		var managers = new GameObject("Managers");
		Child(managers, "Main Camera", "MainCamera").AddComponent<Camera>();
		Child(managers, "Paths", "PathManager").AddComponent<PathManager>();
		Child(managers, "Lights", "LightManager").AddComponent<LightManager>();
		Child(managers, "Grid", "Untagged").AddComponent<GridManager>();
		return managers;
	}

	static GameObject Child(GameObject parent, string name, string tag)
	{
		var go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>Moves the cursor onto a world point as the mouse does: one frame of motion on the Mouse X/Y
	/// axes, at the default sensitivity (pref 20 gives 36 pixels a unit).</summary>
	public static void Aim(Vector3 world)
	{
		Vector3 delta = (Camera.main.WorldToScreenPoint(world) - Mouse.GetMousePosition()) / 36f;
		PlayerLoop.SetAxis("Mouse X", delta.x);
		PlayerLoop.SetAxis("Mouse Y", delta.y);
		PlayerLoop.Frame(0.02f);
		PlayerLoop.SetAxis("Mouse X", 0f);
		PlayerLoop.SetAxis("Mouse Y", 0f);
	}

	/// <summary>A weapon prefab as an asset holds it: model, projectile, and its muzzle, mesh, flashlight,
	/// light, laser pointer and sound. The level needs a LightManager and a UICamera.</summary>
	public static GameObject WeaponPrefab(string name, DarkMatterEnums.Weapons type)
	{
		var prefab = (GameObject)Resources.Load("weapons/" + name, typeof(GameObject));
		var model = prefab.AddComponent<WeaponModel>();
		prefab.AddComponent<Bullet>();
		model.weaponMuzzle = Child(prefab, "Muzzle", "Untagged").transform;
		model.weapon_mesh = Child(prefab, "Mesh", "Untagged");
		model.Flashlight = Child(prefab, "Flashlight", "Untagged");
		model.Flashlight.AddComponent<Flashlight>().Light = model.Flashlight.AddComponent<Light>();
		model.muzzleLight = Child(prefab, "MuzzleLight", "Untagged").AddComponent<Light>();
		var pointer = Child(prefab, "Pointer", "Untagged");
		pointer.AddComponent<LineRenderer>();
		model.thePointer = pointer.AddComponent<LaserPointer>();
		model.thePointer.StaticDecalsPrefab = (GameObject)Resources.Load("decals/static", typeof(GameObject));
		model.thePointer.StaticDecalsPrefab.AddComponent<Edelweiss.DecalSystem.DS_Decals>();
		model.thePointer.SkinnedDecalsPrefab = (GameObject)Resources.Load("decals/skinned", typeof(GameObject));
		model.thePointer.SkinnedDecalsPrefab.AddComponent<Edelweiss.DecalSystem.DS_SkinnedDecals>();
		var sound = Child(prefab, "Sound", "Untagged");
		sound.AddComponent<AudioSource>();
		model.SoundEmitter = sound.AddComponent<WeaponSoundEmitter>();
		model.SoundEmitter.WeaponType = type;
		return prefab;
	}

	/// <summary>The errors and exceptions logged from now on.</summary>
	public static List<string> Errors()
	{
		var errors = new List<string>();
		Application.RegisterLogCallback((text, stack, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception) errors.Add(text + "\n" + stack);
		});
		return errors;
	}
}
