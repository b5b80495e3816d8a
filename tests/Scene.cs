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
	static string dir;

	/// <summary>Empties the scene and gives it a new data folder in place of the last one.</summary>
	public static string New()
	{
		PlayerLoop.Reset();
		if (dir != null && Directory.Exists(dir)) Directory.Delete(dir, true);
		dir = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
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
		// Tests on a gamepad leave the control mode there.
		input_manager.UpdatePreferredControlMode(DMInputControlMode.KBMouse);
		// The program's first scene loads the phrase table, so text meshes show phrases from then on.
		localization.Instance.TryInit();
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

	/// <summary>Presses a mouse button for one frame, then lets it go for one frame (0 left: menus and
	/// fire; 1 right: use).</summary>
	public static void Click(int button)
	{
		PlayerLoop.SetMouseButton(button, true);
		PlayerLoop.Frame(0.02f);
		PlayerLoop.SetMouseButton(button, false);
		PlayerLoop.Frame(0.02f);
	}

	/// <summary>A new child of parent, with an optional tag.</summary>
	public static GameObject Child(string name, Transform parent, string tag = null)
	{
		var go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.parent = parent;
		return go;
	}

	/// <summary>An object the player uses, as the level holds it: the access and receiver, and T (its action).</summary>
	public static T Usable<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.AddComponent<DMObjectAccess>();
		go.AddComponent<DMObjectReceiver>();
		return go.AddComponent<T>();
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

	/// <summary>Uses an object made by Node or Usable, as the player's use reaches its receiver.</summary>
	public static void Use(Component node)
	{
		node.GetComponent<DMObjectReceiver>().beenCalled(false, false);
	}

	/// <summary>A level's managers as a scene holds them: the main camera beside the path, light and
	/// grid managers under one parent.</summary>
	public static GameObject Managers()
	{
		var managers = new GameObject("Managers");
		Child("Main Camera", managers.transform, "MainCamera").AddComponent<Camera>();
		Child("Paths", managers.transform, "PathManager").AddComponent<PathManager>();
		Child("Lights", managers.transform, "LightManager").AddComponent<LightManager>();
		Child("Grid", managers.transform).AddComponent<GridManager>();
		return managers;
	}

	/// <summary>The save manager and the main camera with the blur that the save's thumbnail uses.</summary>
	public static Camera SaveManager()
	{
		new GameObject("LoadSaveManager").AddComponent<scr_LoadSaveManager>();
		var cam = Add<Camera>("Main Camera", "MainCamera");
		cam.gameObject.AddComponent<BlurEffect>();
		return cam;
	}

	/// <summary>An enemy as a scene holds it: one hit zone, the entity summing it, and its death behaviour.</summary>
	public static DamageablePart Enemy(float health, ResistanceSettings resistances = null)
	{
		GameObject go = new GameObject("Crawler");
		go.SetActive(false);
		DamageablePart part = go.AddComponent<DamageablePart>();
		part.Health = health;
		if (resistances != null)
		{
			part.UseDefaultResistances = false;
			part.ResistanceSettings = resistances;
		}
		DamageableEntity entity = go.AddComponent<DamageableEntity>();
		entity.Parts = new[] { part };
		entity.EffectMaterials.ApplyMaterialEffects = true;
		go.AddComponent<deathBehaviourEntity>();
		go.SetActive(true);
		return part;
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

	/// <summary>A weapon prefab as an asset holds it: model, projectile (the launchers' explosive), and its
	/// muzzle, mesh, flashlight, light, laser pointer and sound. The level needs a LightManager and a UICamera.</summary>
	public static GameObject WeaponPrefab(string name, DarkMatterEnums.Weapons type)
	{
		var prefab = (GameObject)Resources.Load("weapons/" + name, typeof(GameObject));
		var model = prefab.AddComponent<WeaponModel>();
		if (type == DarkMatterEnums.Weapons.Grenadelauncher || type == DarkMatterEnums.Weapons.Rocketlauncher) prefab.AddComponent<Explosive>();
		else prefab.AddComponent<Bullet>();
		model.weaponMuzzle = Child("Muzzle", prefab.transform).transform;
		model.weapon_mesh = Child("Mesh", prefab.transform);
		model.Flashlight = Child("Flashlight", prefab.transform);
		model.Flashlight.AddComponent<Flashlight>().Light = model.Flashlight.AddComponent<Light>();
		model.muzzleLight = Child("MuzzleLight", prefab.transform).AddComponent<Light>();
		var pointer = Child("Pointer", prefab.transform);
		pointer.AddComponent<LineRenderer>();
		model.thePointer = pointer.AddComponent<LaserPointer>();
		model.thePointer.StaticDecalsPrefab = Template<Edelweiss.DecalSystem.DS_Decals>("decals/static");
		model.thePointer.SkinnedDecalsPrefab = Template<Edelweiss.DecalSystem.DS_SkinnedDecals>("decals/skinned");
		var sound = Child("Sound", prefab.transform);
		sound.AddComponent<AudioSource>();
		model.SoundEmitter = sound.AddComponent<WeaponSoundEmitter>();
		model.SoundEmitter.WeaponType = type;
		return prefab;
	}

	/// <summary>The asset at path (a template outside the scene) with T added.</summary>
	public static GameObject Template<T>(string path) where T : Component
	{
		var prefab = (GameObject)Resources.Load(path, typeof(GameObject));
		prefab.AddComponent<T>();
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
