/*
 * Represents a gamepad as a handle bound to a GamepadSlot. The handle registers itself with the
 * slot and raises OnConnect or OnDisconnect when the slot calls Connected or Disconnected. None,
 * Any and Last are read from the slot. AnyButton follows the first button pressed until that
 * button returns to Up.
 */
namespace Indigo.Inputs {
	using System;
	using SFML.Window;
	using OpenTK.Input;
	using Indigo.Rendering;

	using Indigo.Core;

	public class Gamepad {

		public delegate void ConnectionEvent();

		/// <summary>
		/// Starting with an empty delegate lets the event be raised without a null check.
		/// </summary>
		public event ConnectionEvent OnConnect = delegate { };

		public event ConnectionEvent OnDisconnect = delegate { };

		public Gamepad(GamepadSlot slot) {
			Slot = slot;
			if (Slot == null) throw new ArgumentNullException("slot");

			// A WeakReference means the slot's list does not by itself keep this handle alive.
			Slot.Add(new WeakReference(this));
		}

		internal void Connected() {
			OnConnect();
		}

		internal void Disconnected() {
			OnDisconnect();
		}

		public class Button : Input {
			internal Button() : base() { }
		}


		[Flags]
		public enum JoystickAxis : int {
			Axis0 = 0,
			Axis1 = 1,
			Axis2 = 2,
			Axis3 = 3,
			Axis4 = 4,
			Axis5 = 5,
			Axis6 = 6,
			Axis7 = 7,
			Axis8 = 8,
			Axis9 = 9,
			Axis10 = 10,
		}

		[Flags]
		public enum JoystickHat : int {
			Hat0 = 0,
			Hat1 = 1,
			Hat2 = 2,
			Hat3 = 3,
		}

		public Button None { get { return Slot.None; } }
		public Button Any { get { return Slot.Any; } }
		public Button Last { get { return Slot.Last; } }

		public GamepadSlot Slot { get; private set; }


		internal class AnyButton : Button {
			Button Actual;

			public AnyButton() : base() {
				Name = "Any";
			}

			/// <summary>
			/// Reports the latched button's state, or false when none is latched.
			/// </summary>
			public override bool Pressed {
				get { return Actual != null && Actual.Pressed; }
			}

			public override bool Down {
				get { return Actual != null && Actual.Down; }
			}

			public override bool Released {
				get { return Actual != null && Actual.Released; }
			}

			/// <summary>
			/// The latch is dropped only once the button reaches Up, so its Released frame is still
			/// reported.
			/// </summary>
			public void Update() {
				if (Actual != null) {
					if (Actual.State == InputState.Up) Actual = null;
				}
			}

			public void OnPress(Button input) {
				// The first press wins, and later presses are ignored while one is latched.
				if (Actual == null) Actual = input;
			}
		}

		public class Trigger : Input {
			public float Threshold;

			public float Value { get; private set; }
		}

		public class Stick : Axis {
			public float DeadZone;

			internal Stick() {
				DeadZone = 0.1f;
			}
		}
	}
}
