namespace Indigo.Inputs {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using SFML.Window;

	using Code = SFML.Window.Keyboard.Key;

	/// <summary>
	/// Every key of the keyboard, stepped once a frame from the window's key events.
	/// </summary>
	public static class Keyboard {
		public class Key : Input {
			internal Key(string name) : base() {
				Name = name;
			}
		}

		static Dictionary<string, Key> keys = new Dictionary<string, Key>();
		static Dictionary<Code, Key> byCode = new Dictionary<Code, Key>();
		static HashSet<Code> held = new HashSet<Code>();
		static List<string> frameText = new List<string>(), typed = new List<string>();

		public static readonly Key W, S, A, D, Up, Down, Left, Right, F4;

		/// <summary>
		/// Down while either Alt key is.
		/// </summary>
		public static readonly Key Alt;

		static Keyboard() {
			foreach (Code code in Enum.GetValues(typeof(Code)))
				if (code != Code.Unknown) keys[code.ToString()] = byCode[code] = new Key(code.ToString());
			keys["Alt"] = new Key("Alt");
			W = keys["W"]; S = keys["S"]; A = keys["A"]; D = keys["D"];
			Up = keys["Up"]; Down = keys["Down"]; Left = keys["Left"]; Right = keys["Right"];
			F4 = keys["F4"]; Alt = keys["Alt"];
		}

		public static IEnumerable<Key> Keys() {
			return keys.Values;
		}

		/// <summary>
		/// The characters typed this frame, one string each.
		/// </summary>
		public static IEnumerable<string> FrameText { get { return frameText; } }

		/// <summary>
		/// Reads "Keyboard.W" as written to a config; throws for an unknown key.
		/// </summary>
		public static Key Parse(string value) {
			const string prefix = "Keyboard.";
			if (value.StartsWith(prefix)) value = value.Substring(prefix.Length);
			Key key;
			if (!keys.TryGetValue(value, out key)) throw new FormatException("Unknown key: " + value);
			return key;
		}

		internal static void BindCallbacks(Window window) {
			window.KeyPressed += (sender, e) => held.Add(e.Code);
			window.KeyReleased += (sender, e) => held.Remove(e.Code);
			window.TextEntered += (sender, e) => typed.Add(e.Unicode);
			window.LostFocus += (sender, e) => held.Clear();
		}

		internal static void Update() {
			foreach (var pair in byCode)
				pair.Value.Update(held.Contains(pair.Key));
			Alt.Update(held.Contains(Code.LAlt) || held.Contains(Code.RAlt));
			frameText.Clear();
			frameText.AddRange(typed);
			typed.Clear();
		}
	}
}
