/*
 * Keeps a static registry of four GamepadSlots keyed 0 to 3 and steps every slot on each Update.
 * It turns SFML window joystick callbacks into slot notifications and its own Connected and
 * Disconnected events. BindCallbacks needs the window to receive live events, and Update must run
 * once per frame.
 */
namespace Indigo.Inputs {
	using System;
	using System.Collections.Generic;
	using SFML.Window;

	using OpenTK.Input;

	public static class GamepadManager {

		public delegate void ConnectEvent(int joystickID);

		public static event ConnectEvent Connected;

		public static event ConnectEvent Disconnected;

		const int MaxJoysticks = 4;
		static Dictionary<int, GamepadSlot> slots = new Dictionary<int, GamepadSlot>();
		/// <summary>
		/// Counts down Update calls before the one-time scan for pads that are already connected.
		/// </summary>
		static int firstJoystickCheck = 3;

		static GamepadManager() {
			// Empty handlers let both events be raised without null checks.
			Connected += (int joystickID) => { };
			Disconnected += (int joystickID) => { };

			for (int i = 0; i < MaxJoysticks; i++) {
				slots.Add(i, new GamepadSlot(i));
			}
		}

		public static GamepadSlot GetSlot(int index) {
			if (index < 0 || index >= MaxJoysticks) throw new IndexOutOfRangeException(String.Format("Invalid joystick slot; max is {0}", MaxJoysticks));
			return slots[index];
		}

		internal static void Update() {
			// Starting at 3, the first two calls return early: 3 becomes 2, then 2 becomes 1. On
			// the third call it reaches 0, polls OpenTK for ids 0 to 3 and raises connects, then
			// falls through to update slots. After that it stays 0 and the scan never repeats.
			if (firstJoystickCheck > 0) {
				firstJoystickCheck--;

				if (firstJoystickCheck == 0) {
					for (int i = 0; i < MaxJoysticks; i++) {
						if (OpenTK.Input.Joystick.GetState(i).IsConnected) {
							OnConnect(i);
						}
					}
				} else return;
			}

			foreach (GamepadSlot slot in slots.Values) {
				slot.Update();
			}
		}

		internal static void BindCallbacks(Window window) {
			window.JoystickConnected += OnJoystickConnected;
			window.JoystickDisconnected += OnJoystickDisconnected;
		}

		static void OnJoystickConnected(object sender, JoystickConnectEventArgs e) {
			OnConnect((int)e.JoystickId);
		}

		static void OnJoystickDisconnected(object sender, JoystickConnectEventArgs e) {
			OnDisconnect((int)e.JoystickId);
		}

		static void OnConnect(int joystickID) {
			GamepadSlot slot = null;
			// An id with no slot skips the slot notification but still raises the public event.
			if (slots.TryGetValue(joystickID, out slot)) {
				slot.OnConnected();
			}

			Connected(joystickID);
		}

		static void OnDisconnect(int joystickID) {
			GamepadSlot slot = null;
			if (slots.TryGetValue(joystickID, out slot)) {
				slot.OnDisconnected();
			}

			Disconnected(joystickID);
		}
	}
}
