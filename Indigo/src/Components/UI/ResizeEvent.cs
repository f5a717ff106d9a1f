namespace Indigo.Components.UI
{
	/// <summary>
	/// An event containing data relevant to when the window is resized.
	/// </summary>
	public class ResizeEvent : Event
	{
		/// <summary>
		/// Amount by which the window was moved in the x direction.
		/// </summary>
		public float X { get; internal set; }
		/// <summary>
		/// Amount by which the window was moved in the y direction.
		/// </summary>
		public float Y { get; internal set; }
		/// <summary>
		/// Current width of the window.
		/// </summary>
		public float Width { get; internal set; }
		/// <summary>
		/// Current height of the window.
		/// </summary>
		public float Height { get; internal set; }
	}
}
