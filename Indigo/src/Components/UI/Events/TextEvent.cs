namespace Indigo.Components.UI.Events
{
	/// <summary>
	/// An event containing data relevant to keyboard text input.
	/// </summary>
	public class TextEvent : Event
	{
		/// <summary>
		/// The text that this event contains.
		/// </summary>
		public string Text { get; internal set; }
	}
}
