/*
 * Each test starts a fresh scene with the managers, builds lamps through Lamp and light-sensitive
 * objects through Sensitive, runs frames, and then reads annoyance, freak-out state, solar charge
 * or darkness intensity. Lamp builds its object inactive, so the overlay, light and switch are all
 * set before the components start. Every test ends by asserting that no errors were logged.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Light and darkness: light overlays annoy light-sensitive things, a solar panel charges from the
// annoyance, and the darkness control eases the darkness intensity.
public class LightTests
{
	readonly List<string> errors;
	/// <summary>
	/// The managers object from Scene.Managers; tests take the LightManager and the camera from its
	/// children.
	/// </summary>
	readonly GameObject managers;

	public LightTests()
	{
		Scene.New();
		errors = Scene.Errors();
		managers = Scene.Managers();
	}

	// A switchable lamp whose overlay lights a 4 x 4 area around the given point.
	static DMSwitchableLight Lamp(Vector3 at, bool on = true)
	{
		var lamp = new GameObject("Lamp");
		lamp.SetActive(false);
		lamp.transform.position = at;
		var overlay = lamp.AddComponent<LightOverlay>();
		overlay.Width = overlay.Height = 4;
		overlay.BorderCorrection = 1;
		overlay.Light = lamp.AddComponent<Light>();
		overlay.Light.intensity = 1;
		var light = lamp.AddComponent<DMSwitchableLight>();
		// With a switch time of half a second, the light is at zero 50 frames after
		// activateThis(false).
		light.startOn = on;
		light.switchTime = 0.5f;
		lamp.SetActive(true);
		return light;
	}

	static LightSensitivity Sensitive(string name, Vector3 at)
	{
		var sensitivity = Scene.Add<LightSensitivity>(name);
		sensitivity.transform.position = at;
		sensitivity.overlaySensitivity = 10;
		return sensitivity;
	}

	[Fact]
	public void LightSensitivityFreaksOutInLightAndCalmsWhenTheLightIsSwitchedOff()
	{
		DMSwitchableLight lamp = Lamp(Vector3.zero);
		LightSensitivity blister = Sensitive("Blister", new Vector3(1, 1, 0));
		// At (8, 8) this object lies outside the 4 x 4 overlay around the origin and stays at zero
		// annoyance, while (1, 1) lies inside it.
		LightSensitivity shadowed = Sensitive("Shadowed", new Vector3(8, 8, 0));
		Scene.Frames(100);
		Assert.True(blister.IsFreakedOut());
		Assert.Equal(0, shadowed.annoyanceLevel);

		lamp.activateThis(false);
		Scene.Frames(50);
		Assert.Equal(0, lamp.theLight.intensity);
		Scene.Frames(400);
		Assert.False(blister.IsFreakedOut());
		// After the light goes off, the blister is no longer freaked out 450 frames later, yet
		// some annoyance is still left.
		Assert.True(blister.annoyanceLevel > 0);
		Assert.Empty(errors);
	}

	[Fact]
	public void ALightsTriggerVolumeAnnoysWhatStandsInItUntilItLeaves()
	{
		// This lamp is off and far from the crawler, so the crawler's light can come only from the
		// spot's trigger volume.
		Lamp(new Vector3(20, 20, 0), false);
		var spot = Scene.Add<Light>("Spot");
		spot.intensity = 1;
		var volume = spot.gameObject.AddComponent<SphereCollider>();
		volume.isTrigger = true;
		volume.radius = 3;
		spot.gameObject.AddComponent<LightSensitivityTrigger>().irratibility = 10;
		LightSensitivity crawler = Sensitive("Crawler", new Vector3(1, 0, 0));
		// A collider and a rigidbody let the trigger sphere register the crawler; at x = 10 it is
		// outside the radius of 3, and one frame clears inLight.
		crawler.gameObject.AddComponent<BoxCollider>();
		crawler.gameObject.AddComponent<Rigidbody>();
		Scene.Frames(100);
		Assert.True(crawler.inLight);
		Assert.True(crawler.IsFreakedOut());

		crawler.transform.position = new Vector3(10, 0, 0);
		Scene.Frames(1);
		Assert.False(crawler.inLight);
		Assert.Empty(errors);
	}

	[Fact]
	public void SolarPanelChargesInLightUpToItsMaximumAndKeepsItInTheDark()
	{
		DMSwitchableLight lamp = Lamp(Vector3.zero);
		var panel = Sensitive("Panel", Vector3.zero).gameObject.AddComponent<SolarPanel>();
		panel.MaxCharge = 15;
		Scene.Frames(25);
		float part = panel.Charge;
		// After 25 frames the charge is partway, between 4 and 6; after 100 more it has reached
		// MaxCharge 15 and stays there.
		Assert.InRange(part, 4, 6);
		Scene.Frames(100);
		Assert.Equal(15, panel.Charge);

		lamp.activateThis(false);
		Scene.Frames(200);
		Assert.Equal(15, panel.Charge);
		float saved;
		// The charge is kept in world state under an id built from the object, the component name
		// and the field name.
		Assert.True(WorldState.Instance.GetFloatState(utils.Id(panel.gameObject, "SolarPanel", "Charge"), out saved));
		Assert.Equal(15, saved);
		Assert.Empty(errors);
	}

	[Fact]
	public void ADynamicLightAnnoysInTheGridsFirstCellToo()
	{
		// The lamp, switched off, spans the level: a grid of one cell, column 0 and row 0.
		Lamp(new Vector3(20, 20, 0), false);
		// Corner sits at (19, 19), inside that first cell, where the dynamic light is placed.
		LightSensitivity corner = Sensitive("Corner", new Vector3(19, 19, 0));
		Scene.Frames(1);
		// The dynamic light is taken from the LightManager and then positioned, sized and lit; ten
		// frames let it annoy the corner.
		DynamicLightOverlay flash = managers.GetComponentInChildren<LightManager>().AcquireDynamicLight();
		flash.Position = new Vector3(19, 19, 0);
		flash.Width = flash.Height = 2;
		flash.Intensity = 1;
		Scene.Frames(10);
		Assert.True(corner.annoyanceLevel > 0);
		Assert.Empty(errors);
	}

	[Fact]
	public void DarknessEasesToTheIntensityItIsSetTo()
	{
		Lamp(Vector3.zero, false);
		var camera = managers.GetComponentInChildren<Camera>().gameObject;
		DynamicDarkness darkness = camera.AddComponent<DynamicDarkness>();
		var control = Scene.Add<DynamicDarknessControl>("Player", "thePlayer");
		Scene.Frames(100);
		// With no control call, the darkness settles at 1.
		Assert.Equal(1, darkness.Intensity, 3);

		control.setIntensity(0.2f);
		Scene.Frames(1);
		// setIntensity(0) one frame after 0.2 does not move the target: the darkness still ends at
		// 0.2.
		control.setIntensity(0);
		Scene.Frames(100);
		Assert.Equal(0.2f, darkness.Intensity, 3);

		// A darkness trigger with a time eases over that time, then the speed is back to normal.
		var trigger = Scene.Add<darknessTrigger>("Darkness Trigger");
		trigger.darknessShift = 0.6f;
		trigger.darknessTime = 2;
		trigger.EnableNode();
		Scene.Frames(25);
		// The shift from 0.2 to 0.6 over two seconds is between 0.25 and 0.3 after 25 frames and
		// has arrived after 150 more.
		Assert.InRange(darkness.Intensity, 0.25f, 0.3f);
		Scene.Frames(150);
		Assert.Equal(0.6f, darkness.Intensity, 3);
		Assert.Empty(errors);
	}

	[Fact]
	public void TripleDarknessTriggerBlendsTheDarknessByWhereThePlayerStands()
	{
		Lamp(Vector3.zero, false);
		DynamicDarkness darkness = managers.GetComponentInChildren<Camera>().gameObject.AddComponent<DynamicDarkness>();
		var player = Scene.Add<DynamicDarknessControl>("Player", "thePlayer");
		foreach (string part in new[] { "shoulderPivot", "PlayerLightOverlay" })
			Scene.Child(part, player.transform, part);
		var zone = new GameObject("Darkness Zone");
		zone.SetActive(false);
		var triple = zone.AddComponent<darknessTripleTrigger_scr>();
		triple.LeftMostDarkness = 0.2f;
		triple.MidPointDarkness = 1;
		triple.RightMostDarkness = 0.5f;
		triple.MidPoint = new GameObject("Mid").transform;
		triple.MidPoint.position = new Vector3(10, 0, 0);
		var edge = Scene.Child("Left", zone.transform).AddComponent<darknessCollider_scr>();
		var right = Scene.Child("Right", zone.transform);
		right.transform.position = new Vector3(20, 0, 0);
		right.AddComponent<darknessCollider_scr>();
		zone.SetActive(true);
		Scene.Frames(1);
		events_manager.playerSetupComplete(player.gameObject);

		// The player enters at the left edge at x = 1, then stands at x = 15, halfway from the
		// midpoint at 10 to the right edge at 20, so darkness 1 and 0.5 blend to 0.75.
		player.transform.position = new Vector3(1, 0, 0);
		edge.EnableNode();
		player.transform.position = new Vector3(15, 0, 0);
		Scene.Frames(100);
		Assert.Equal(0.75f, darkness.Intensity, 3);
		Assert.Empty(errors);
	}
}
