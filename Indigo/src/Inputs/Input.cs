namespace Indigo.Inputs {
	using SFML.Window;
	using Indigo;
	using Indigo.Inputs;

	public class Input {
		internal InputState State;
		public virtual bool Pressed { get { return State == InputState.Pressed; } }
		/// <summary>
		/// Down is also true in the frame the button is pressed.
		/// </summary>
		public virtual bool Down { get { return State == InputState.Down || Pressed; } }
		public virtual bool Released { get { return State == InputState.Released; } }
		/// <summary>
		/// Released counts as up, since it is not down.
		/// </summary>
		public bool Up { get { return !Down; } }

		public string Name { get; internal set; }

		protected Input() {
			// Inputs start up, so nothing reads as pressed before the first update.
			State = InputState.Up;
		}

		/// <summary>
		/// Steps the state once a frame from whether the input is held: Up, Pressed, Down,
		/// Released, Up.
		/// </summary>
		internal void Update(bool isDown) {
			bool wasDown = State == InputState.Pressed || State == InputState.Down;
			if (isDown) State = wasDown ? InputState.Down : InputState.Pressed;
			else State = wasDown ? InputState.Released : InputState.Up;
		}

		internal enum InputState {
			Pressed = 0,
			Down = 1,
			Released = 2,
			Up = 3,
		}
	}
}
