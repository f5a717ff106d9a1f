using Indigo.Inputs;

namespace Indigo.Components.UI
{
	/// <summary>
	/// An event containing data relevant to mouse input.
	/// </summary>
	public class MouseEvent : Event
	{
		/// <summary>
		/// The button that was pressed or released on this mouse event.
		/// </summary>
		public Mouse.Button Button { get; internal set; }
		/// <summary>
		/// The X location of the mouse.
		/// </summary>
		public float X { get; internal set; }
		/// <summary>
		/// The Y location of the mouse.
		/// </summary>
		public float Y { get; internal set; }
	}
}
