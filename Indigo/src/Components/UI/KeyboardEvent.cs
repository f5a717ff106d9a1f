using Indigo.Inputs;

namespace Indigo.Components.UI
{
	/// <summary>
	/// An event containing data relevant to keyboard input.
	/// </summary>
	public class KeyboardEvent : Event
	{
		/// <summary>
		/// The text that this event contains
		/// </summary>
		public string Text { get; internal set; }
		/// <summary>
		/// The keyboard key that was pressed or released
		/// </summary>
		public Keyboard.Key Key { get; internal set; }
	}
}
