using UnityEngine;

/// <summary>
/// A level as the scene holds it for the player: main camera, fade camera, input manager, cursor,
/// floor, and the player prefab (its components and tagged children) at the given spot.
/// </summary>
static class PlayerRig
{
	public static Player Level(Vector3 at)
	{
		var cam = Scene.Add<Camera>("Main Camera", "MainCamera");
		cam.gameObject.AddComponent<CameraSettings>();
		cam.transform.position = new Vector3(0f, 1f, -10f);

		var fade = new GameObject("FadeCamera");
		fade.tag = "FadeCamera";
		Scene.Child("Fade", fade.transform).AddComponent<FadeSystem>();

		new GameObject("Input").AddComponent<input_manager>();

		var floor = new GameObject("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 10f);
		floor.transform.position = new Vector3(0f, -0.5f, 0f);

		Cursor();

		var go = new GameObject("Player");
		go.tag = "thePlayer";
		go.SetActive(false);
		go.transform.position = at;
		Transform shoulder = Scene.Child("Shoulder", go.transform, "shoulderPivot").transform;
		shoulder.localPosition = new Vector3(0f, 1.5f, 0f);
		Scene.Child("Head", go.transform, "Head");
		var part = Scene.Child("Body", go.transform).AddComponent<DamageablePart>();
		part.Health = 100f;
		part.isPlayer = true;

		go.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
		var entity = go.AddComponent<DamageableEntity>();
		entity.Parts = new[] { part };
		go.AddComponent<Inventory>();
		var anim = go.AddComponent<PlayerAnimation>();
		anim.theAnim = go.AddComponent<Animation>();
		foreach (var f in typeof(AnimClips).GetFields())
		{
			var clip = new AnimationClip();
			clip.name = f.Name;
			f.SetValue(anim.anims, clip);
			anim.theAnim.AddClip(clip, f.Name);
		}
		anim.UpperBodySet = new[] { shoulder, shoulder };
		anim.shoulderPivot = shoulder;
		go.AddComponent<PlayerJump>();
		go.AddComponent<PlayerCrawling>();
		go.AddComponent<PlayerMovement>();
		var run = go.AddComponent<RunLimit>();
		run.FullHealthRunTime = 1f;
		run.FullHealthRecoveryTime = 2f;
		var player = go.AddComponent<Player>();
		player.ShoulderPivot = shoulder;
		player.WeaponHand = shoulder;
		go.AddComponent<scr_PlayerManager>();
		go.SetActive(true);
		return player;
	}

	/// <summary>The cursor of the level's UI: Mouse with its sprite, texts, health dots, hacking handler and tooltip.</summary>
	public static Mouse Cursor()
	{
		var go = new GameObject("Cursor");
		go.SetActive(false);
		var mouse = go.AddComponent<Mouse>();
		var sprite = Scene.Child("Sprite", go.transform);
		sprite.AddComponent<tk2dSprite>();
		mouse.Sprite = sprite.AddComponent<tk2dSpriteAnimator>();
		mouse.mouseText = Scene.Child("Text", go.transform).AddComponent<tk2dTextMesh>();
		mouse.mouseTextAux = Scene.Child("TextAux", go.transform).AddComponent<tk2dTextMesh>();
		var health = Scene.Child("Health", go.transform);
		mouse.mouseHealth = health.AddComponent<MouseHealth>();
		mouse.mouseHealth.OurSprites = new[] { Scene.Child("Dot1", health.transform).AddComponent<tk2dSprite>(), Scene.Child("Dot2", health.transform).AddComponent<tk2dSprite>(), Scene.Child("Dot3", health.transform).AddComponent<tk2dSprite>() };
		mouse.hackingCursorHandler = go.AddComponent<HackingCursorHandler>();
		var tip = Scene.Child("ToolTip", go.transform);
		mouse.theToolTip = tip.AddComponent<MouseToolTip>();
		mouse.theToolTip.Panel = Scene.Child("Panel", tip.transform);
		mouse.theToolTip.MessageText = Scene.Child("Message", tip.transform).AddComponent<tk2dTextMesh>();
		mouse.theToolTip.InfoText = Scene.Child("Info", tip.transform).AddComponent<tk2dTextMesh>();
		mouse.theToolTip.UseText = Scene.Child("Use", tip.transform).AddComponent<tk2dTextMesh>();
		go.SetActive(true);
		return mouse;
	}

	/// <summary>The level with the managers a weapon needs (lights, audio, weapon sounds, UI camera).</summary>
	public static Player Armed(Vector3 at)
	{
		var managers = new GameObject("Managers");
		managers.tag = "LightManager";
		managers.AddComponent<LightManager>();
		managers.AddComponent<AudioEngine>();
		managers.AddComponent<WeaponSoundLibrary>();
		new GameObject("UI Camera").tag = "UICamera";
		return Level(at);
	}

	/// <summary>
	/// An object the cursor can use, left inactive so the caller can set its fields before Awake:
	/// collider, DMObjectAccess (interactive), the receiver and the action.
	/// </summary>
	public static GameObject Interactive<TReceiver, TAction>(string name, Vector3 at) where TReceiver : DMObjectReceiver where TAction : DMObjectAction
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = at;
		go.AddComponent<BoxCollider>();
		go.AddComponent<DMObjectAccess>().StartInteractive = true;
		go.AddComponent<TReceiver>();
		go.AddComponent<TAction>();
		return go;
	}

	/// <summary>A wall switch under the cursor (centre of the screen) with a lamp node that lights on activation.</summary>
	public static DMObjectAccess Switch<TReceiver>(out DMObjectAction action, out Light lamp) where TReceiver : DMObjectReceiver
	{
		GameObject go = Interactive<TReceiver, DMObjectAction>("Switch", new Vector3(0f, 1f, 0f));
		var access = go.GetComponent<DMObjectAccess>();
		access.Message = "#switch";
		action = go.GetComponent<DMObjectAction>();
		var lampGo = Scene.Child("Lamp", go.transform);
		lamp = lampGo.AddComponent<Light>();
		lamp.intensity = 2f;
		var node = lampGo.AddComponent<Node_EnableLight_scr>();
		node.EnableOn = NodeListenerTypes.onActivation;
		node.SwitchTime = 0.1f;
		go.SetActive(true);
		return access;
	}
}
