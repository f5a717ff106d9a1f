namespace Indigo.Inputs {
	using System;
	using System.Collections.Generic;
	using OpenTK.Input;

	/// <summary>
	/// One joystick index: its buttons and hats, stepped each frame from the joystick's state,
	/// and the gamepads made on it.
	/// </summary>
	public class GamepadSlot {
		const int MaxButtons = 32;

		List<WeakReference> gamepads = new List<WeakReference>();
		internal Gamepad.Button[] Buttons = new Gamepad.Button[MaxButtons];
		JoystickHat[] hats = new JoystickHat[4];
		Gamepad.AnyButton any = new Gamepad.AnyButton();

		public GamepadSlot(int index) {
			Index = index;
			None = new Gamepad.Button { Name = "None" };
			Last = None;
			for (int i = 0; i < MaxButtons; i++)
				Buttons[i] = new Gamepad.Button { Name = "Button" + i };
			for (int i = 0; i < hats.Length; i++)
				hats[i] = new JoystickHat();
		}

		public int Index { get; private set; }

		/// <summary>
		/// Never pressed.
		/// </summary>
		public Gamepad.Button None { get; private set; }
		public Gamepad.Button Any { get { return any; } }
		/// <summary>
		/// The button pressed last; None before any.
		/// </summary>
		public Gamepad.Button Last { get; private set; }

		public JoystickHat Hat(Gamepad.JoystickHat hat) {
			return hats[(int)hat];
		}

		public void Add(WeakReference gamepad) {
			gamepads.Add(gamepad);
		}

		internal void Update() {
			var state = Joystick.GetState(Index);
			for (int i = 0; i < MaxButtons; i++)
				Step(Buttons[i], state.IsButtonDown((JoystickButton)i));
			for (int i = 0; i < hats.Length; i++) {
				var hat = state.GetHat((OpenTK.Input.JoystickHat)i);
				hats[i].Set(hat.IsLeft ? -1 : hat.IsRight ? 1 : 0, hat.IsUp ? -1 : hat.IsDown ? 1 : 0);
			}
		}

		/// <summary>
		/// Steps a button; a press makes it Last and what Any reports.
		/// </summary>
		internal void Step(Gamepad.Button button, bool down) {
			button.Update(down);
			if (button.Pressed) {
				Last = button;
				any.OnPress(button);
			}
			any.Update();
		}

		internal void OnConnected() {
			foreach (var gamepad in Live()) gamepad.Connected();
		}

		internal void OnDisconnected() {
			foreach (var gamepad in Live()) gamepad.Disconnected();
		}

		/// <summary>
		/// The gamepads still alive; dead references are dropped.
		/// </summary>
		List<Gamepad> Live() {
			gamepads.RemoveAll(reference => !reference.IsAlive);
			var live = new List<Gamepad>();
			foreach (var reference in gamepads) {
				var gamepad = reference.Target as Gamepad;
				if (gamepad != null) live.Add(gamepad);
			}
			return live;
		}
	}

	/// <summary>
	/// A hat's two axes, each -1, 0 or 1.
	/// </summary>
	public class JoystickHat {
		internal Axis xAxis = new Axis(), yAxis = new Axis();

		internal void Set(int x, int y) {
			xAxis.Value = x;
			yAxis.Value = y;
		}
	}
}
