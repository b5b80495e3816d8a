/*
 * Watches cInput.ButtonPressed for button sequences and runs a cheat when the latest presses match
 * one; here the only cheat toggles the static GodMode flag. Awake subscribes and works out the
 * longest sequence. Each press is queued, with the oldest dropped once the queue reaches that
 * length. A full match runs the callback, logs it and clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Cheats : MonoBehaviour {
	public static bool GodMode { get; private set; }

	private static int LongestCheatLen;
	private struct CheatCodeData {
		public readonly string Name;
		public readonly string[] Buttons;
		public readonly CheatCallback Callback;

		public CheatCodeData(string name, CheatCallback callback, params string[] buttons) {
			Name = name;
			Callback = callback;
			Buttons = buttons;
		}
	};

	private delegate void CheatCallback();
	private static CheatCodeData[] CheatsCodes = new[] {
		new CheatCodeData("GodMode", GodToggle, "useHealth", "useHealth", "callInventory", "callInventory", "NextObjLeft", "NextObjRight", "NextObjLeft", "NextObjRight", "Run", "Fire2")
	};

	private static Queue<string> KeyLogQueue = new Queue<string>();

	private void Awake() {
		LongestCheatLen = CheatsCodes.OrderByDescending(x => x.Buttons.Length).First().Buttons.Length;
		cInput.ButtonPressed += OnButtonPressed;
	}

	private void OnDestroy() {
		cInput.ButtonPressed -= OnButtonPressed;
	}

	private void OnButtonPressed(string button, cInput.InputType type) {
		if(KeyLogQueue.Count >= LongestCheatLen)
			KeyLogQueue.Dequeue();
		KeyLogQueue.Enqueue(button);
		Array.ForEach(CheatsCodes, x => {
			// SequenceEqual needs the whole queue to match, in order.
			if(x.Buttons.SequenceEqual(KeyLogQueue))
			{
				x.Callback();
				Debugf.Log("Cheat {0} toggled", x.Name);
				ResetKeyLogging();
			}
		});
	}

	private static void ResetKeyLogging() {
		KeyLogQueue.Clear();
	}

	public static void GodToggle() {
		GodMode = !GodMode;
	}
}
