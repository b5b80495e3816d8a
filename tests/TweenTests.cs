/*
 * Checks `TweenEngine`'s static `Tween` and `StopTweensFor` against a fresh "Box" object in each
 * test. Most tests add a shared engine under a CameraController tag; one test puts the engine on
 * the target itself. `Done` counts completion callbacks, and `Near` compares vectors within a 0.01
 * tolerance.
 */
using System;
using UnityEngine;
using Xunit;

public class TweenTests
{
	readonly GameObject box;
	/// <summary>
	/// Counts `Done` calls across all tweens started in one test.
	/// </summary>
	int finished;

	public TweenTests()
	{
		Scene.New();
		box = new GameObject("Box");
	}

	void Done()
	{
		finished++;
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}

	[Fact]
	public void SharedEngineMovesScalesAndRotatesToTheTargetsOverTime()
	{
		Scene.Add<TweenEngine>("Camera", "CameraController");
		TweenEngine.Tween(TweenType.Move, box, new Vector3(10, 0, 0), 1f, TweenEaseType.Linear, TweenFlags.None, 0, null, null, Done);
		TweenEngine.Tween(TweenType.Scale, box, new Vector3(3, 3, 3), 1f, TweenEaseType.Cosine, TweenFlags.RelativeToParent, 0, null, null, Done);
		TweenEngine.Tween(TweenType.Rotate, box, new Vector3(0, 90, 0), 1f, TweenEaseType.Linear, TweenFlags.RelativeToParent, 0, null, null, Done);

		// At 25 frames each one-second tween is expected to be halfway. The move from 0 to 10
		// gives 5. The scale from 1 to 3 gives 2, because cosine easing is also at half. The
		// rotation from 0 to 90 gives 45.
		Scene.Frames(25);
		Near(new Vector3(5, 0, 0), box.transform.position);
		Near(new Vector3(2, 2, 2), box.transform.localScale);
		Near(new Vector3(0, 45, 0), box.transform.eulerAngles);
		Assert.Equal(0, finished);

		// At 55 frames every tween has ended, and each one has called `Done` once, for a total of
		// 3.
		Scene.Frames(30);
		Near(new Vector3(10, 0, 0), box.transform.position);
		Near(new Vector3(3, 3, 3), box.transform.localScale);
		Near(new Vector3(0, 90, 0), box.transform.eulerAngles);
		Assert.Equal(3, finished);
	}

	[Fact]
	public void RotateAcrossZeroDegreesTurnsTheShortWay()
	{
		Scene.Add<TweenEngine>("Camera", "CameraController");
		box.transform.eulerAngles = new Vector3(0, 350, 0);
		TweenEngine.Tween(TweenType.Rotate, box, new Vector3(0, 10, 0), 1f, TweenEaseType.Linear, TweenFlags.RelativeToParent);

		Scene.Frames(25);
		// Going from 350 to 10 the short way, the halfway point is 0 degrees, facing forward. The
		// long way through 340 degrees would face backward at this point.
		Near(Vector3.forward, box.transform.rotation * Vector3.forward);
	}

	[Fact]
	public void ZeroTimeSnapsAtOnceWithoutCallbacksAndBackwardsStaysPut()
	{
		Scene.Add<TweenEngine>("Camera", "CameraController");
		// A zero duration applies the target inside the call itself, with no frames run, and
		// `finished` stays 0.
		TweenEngine.Tween(TweenType.Move, box, new Vector3(4, 0, 0), 0f, TweenEaseType.Linear, TweenFlags.None, 0, null, null, Done);
		Near(new Vector3(4, 0, 0), box.transform.position);

		// A negative duration with `Backwards` leaves the box at 4.
		TweenEngine.Tween(TweenType.Move, box, new Vector3(9, 0, 0), -1f, TweenEaseType.Linear, TweenFlags.Backwards, 0, null, null, Done);
		Near(new Vector3(4, 0, 0), box.transform.position);
		Assert.Equal(0, finished);
	}

	[Fact]
	public void StopTweensForOnTheTargetsOwnEngineEndsItWhereItIs()
	{
		// The engine sits on the box rather than on a shared camera object, and 26 frames should
		// leave x between 4 and 6.
		box.AddComponent<TweenEngine>();
		TweenEngine.Tween(TweenType.Move, box, new Vector3(10, 0, 0), 1f, TweenEaseType.Linear, TweenFlags.None, 0, null, null, Done);
		Scene.Frames(26);
		Vector3 stoppedAt = box.transform.position;
		Assert.True(stoppedAt.x > 4 && stoppedAt.x < 6);

		// After the stop, 40 more frames leave the position unchanged, and `Done` has fired once
		// in total.
		TweenEngine.StopTweensFor(box);
		Scene.Frames(40);
		Assert.Equal(stoppedAt, box.transform.position);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void WhilePausedOnlyUiTweensRunOnRealTime()
	{
		Scene.Add<TweenEngine>("Camera", "CameraController");
		GameObject panel = new GameObject("Panel");
		TweenEngine.Tween(TweenType.Move, box, new Vector3(10, 0, 0), 1f);
		TweenEngine.Tween(TweenType.Move, panel, new Vector3(10, 0, 0), 1f, TweenEaseType.Linear, TweenFlags.UI);
		// While paused for UI, 60 frames leave the plain tween at zero, and the `UI`-flagged panel
		// reaches 10.
		Game.SetPauseState(Game.State.PausedForUI);

		Scene.Frames(60);
		Near(Vector3.zero, box.transform.position);
		Near(new Vector3(10, 0, 0), panel.transform.position);
	}
}
