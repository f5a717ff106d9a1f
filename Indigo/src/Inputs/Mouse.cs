/*
 * Static mouse state fed by window events and sampled once per frame. The event handlers only
 * record held buttons, the latest cursor position and the wheel movement summed so far. Update
 * turns these into a step for each button, the movement since the previous Update and the frame's
 * wheel total, then zeroes the wheel sum. BindCallbacks must be attached to a window before Update
 * has anything to report.
 */
namespace Indigo.Inputs {
	using System;
	using System.Collections.Generic;
	using SFML.Window;

	using Code = SFML.Window.Mouse.Button;

	/// <summary>
	/// The mouse's buttons, position, movement and wheel for the frame.
	/// </summary>
	public static class Mouse {
		public class Button : Input {
			internal Button(string name) : base() {
				Name = name;
			}
		}

		static Dictionary<string, Button> buttons = new Dictionary<string, Button>();
		static Dictionary<Code, Button> byCode = new Dictionary<Code, Button>();
		static HashSet<Code> held = new HashSet<Code>();
		static float x, y, wheel;

		static Mouse() {
			// Each button is registered under its SFML enum name, which Parse looks up after
			// dropping the prefix.
			foreach (Code code in Enum.GetValues(typeof(Code)))
				buttons[code.ToString()] = byCode[code] = new Button(code.ToString());
		}

		public static float ScreenX { get; private set; }
		public static float ScreenY { get; private set; }
		public static float DeltaX { get; private set; }
		public static float DeltaY { get; private set; }
		public static float WheelDelta { get; private set; }
		public static bool WheelMoved { get { return WheelDelta != 0; } }

		public static IEnumerable<Button> Buttons() {
			return buttons.Values;
		}

		/// <summary>
		/// Reads "Mouse.Left" as written to a config; throws for an unknown button.
		/// </summary>
		public static Button Parse(string value) {
			const string prefix = "Mouse.";
			if (value.StartsWith(prefix)) value = value.Substring(prefix.Length);
			Button button;
			if (!buttons.TryGetValue(value, out button)) throw new FormatException("Unknown button: " + value);
			return button;
		}

		internal static void BindCallbacks(Window window) {
			window.MouseButtonPressed += (sender, e) => held.Add(e.Button);
			window.MouseButtonReleased += (sender, e) => held.Remove(e.Button);
			window.MouseMoved += (sender, e) => { x = e.X; y = e.Y; };
			// Adds rather than assigns, so several wheel events within one frame are summed.
			window.MouseWheelScrolled += (sender, e) => wheel += e.Delta;
		}

		internal static void Update() {
			foreach (var pair in byCode)
				pair.Value.Update(held.Contains(pair.Key));
			// Movement is measured against the position sampled at the previous Update, not
			// against the previous event.
			DeltaX = x - ScreenX;
			DeltaY = y - ScreenY;
			ScreenX = x;
			ScreenY = y;
			WheelDelta = wheel;
			wheel = 0;
		}
	}
}
