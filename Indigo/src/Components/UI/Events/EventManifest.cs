using System.Collections.Generic;
using System.Linq;

using Indigo.Inputs;

namespace Indigo.Components.UI.Events
{
	/// <summary>
	/// A manifest contains all events that are occuring in a given frame.
	/// </summary>
	internal class EventManifest
	{
		// Event collections
		private List<TextEvent> textEntered;
		private List<KeyboardEvent> keyPressed;
		private List<KeyboardEvent> keyReleased;

		private List<MouseEvent> mousePressed;
		private List<MouseEvent> mouseReleased;

		// Targets and separate mouse events
		public UIObject MouseTarget { get; private set; }
		public UIObject KeyboardTarget { get; private set; }

		public MouseEvent MouseMoved { get; private set; }
		public MouseEvent MouseScroll { get; private set; }
		
		/// <summary>
		/// Creates a new event manifest
		/// </summary>
		public EventManifest()
		{
			// Initialize all event collections
			textEntered = new List<TextEvent>();

			keyPressed = new List<KeyboardEvent>();
			keyReleased = new List<KeyboardEvent>();

			mousePressed = new List<MouseEvent>();
			mouseReleased = new List<MouseEvent>();
		}

		/// <summary>
		/// Resets all event lists and prepares the system for a new frame.
		/// This method will recycle all event objects.
		/// </summary>
		public void Reset()
		{
			// Recycle separate events
			if(MouseMoved != null)
			{
				MouseMoved.Dispose();
				MouseMoved = null;
			}
			if(MouseScroll != null)
			{
				MouseScroll.Dispose();
				MouseScroll = null;
			}

			// Recycle and clear lists
			Recycle(textEntered);

			Recycle(keyPressed);
			Recycle(keyReleased);

			Recycle(mousePressed);
			Recycle(mouseReleased);
		}

		/// <summary>
		/// Builds key-input events from the window and adds them to the manifest
		/// </summary>
		public void UpdateKeyboard(UIObject target)
		{
			foreach(var key in Keyboard.Keys())
			{
				// One event is created for every key each frame, even one neither pressed nor
				// released; it is disposed in Reset() only when it was added to a list.
				var ev = Event.Create<KeyboardEvent>(target);
				if(key.Pressed)
					keyPressed.Add(ev);
				if(key.Released)
					keyReleased.Add(ev);
				// Setting Key after the event is added still works because the list keeps a
				// reference to the same object.
				ev.Key = key;
			}
			// Each typed character becomes its own TextEvent, so typing "ab" in one frame gives
			// two events.
			foreach(var c in Keyboard.FrameText)
			{
				var ev = Event.Create<TextEvent>(target);
				ev.Text = c;
				textEntered.Add(ev);
			}
		}

		/// <summary>
		/// Builds mouse-input events from the window and adds them to the manifest
		/// </summary>
		public void UpdateMouse(UIObject target)
		{
			foreach(var mouse in Mouse.Buttons())
			{
				var ev = Event.Create<MouseEvent>(target);
				if(mouse.Pressed)
					mousePressed.Add(ev);
				if(mouse.Released)
					mouseReleased.Add(ev);
				ev.Button = mouse;
			}
			// A move event exists only when the mouse moved this frame, so MouseMoved stays null
			// while the mouse is still.
			if(Mouse.DeltaX != 0 || Mouse.DeltaY != 0)
			{
				// Replaces any MouseMoved left from an earlier update without disposing it, so
				// Reset() must run before each frame's update.
				MouseMoved = Event.Create<MouseEvent>(target);
				MouseMoved.X = Mouse.ScreenX;
				MouseMoved.Y = Mouse.ScreenY;
			}
			if(Mouse.WheelMoved)
				MouseScroll = Event.Create<MouseEvent>(target);
		}

		/// <summary>
		/// Updates the keyboard and mouse simultaneously. Any new events will be placed into the manifest.<br />
		/// You must define the current target.
		/// </summary>
		public void UpdateAll(UIObject target)
		{
			UpdateKeyboard(target);
			UpdateMouse(target);
		}

		/// <summary>
		/// Sets the Current target (event path) for all events in the manifest
		/// </summary>
		public void SetCurrentTarget(UIObject currentTarget)
		{
			// Adjust keyboard events
			foreach(var ev in KeyboardPressed())
				ev.Current = currentTarget;
			foreach(var ev in KeyboardReleased())
				ev.Current = currentTarget;

			// Adjust mouse events
			foreach(var ev in MousePressed())
				ev.Current = currentTarget;
			foreach(var ev in MouseReleased())
				ev.Current = currentTarget;

			// Adjust mouse special events
			if(MouseMoved != null)
				MouseMoved.Current = currentTarget;
			if(MouseScroll != null)
				MouseScroll.Current = currentTarget;
		}

		// Event Accessor Methods

		/// <summary>
		/// Returns a list of all key-presses in the manifest that have not been captured by an event handler.
		/// </summary>
		public IEnumerable<KeyboardEvent> KeyboardPressed()
		{
			// Indexing instead of foreach keeps handlers that stop events from breaking
			// enumeration, and stopped events are skipped as they are reached.
			for(var i = 0; i < keyPressed.Count; i++)
				if(!keyPressed[i].Stopped)
					yield return keyPressed[i];
		}

		/// <summary>
		/// Returns a list of all key-releases in the manifest that have not been captured by an event handler.
		/// </summary>
		public IEnumerable<KeyboardEvent> KeyboardReleased()
		{
			for(var i = 0; i < keyReleased.Count; i++)
				if(!keyReleased[i].Stopped)
					yield return keyReleased[i];
		}

		/// <summary>
		/// Returns a list of all mouse presses in the manifest that have not been captured by an event handler.
		/// </summary>
		public IEnumerable<MouseEvent> MousePressed()
		{
			for(var i = 0; i < mousePressed.Count; i++)
				if(!mousePressed[i].Stopped)
					yield return mousePressed[i];
		}

		/// <summary>
		/// Returns a list of all mouse releases in the manifest that have not been captured by an event handler.
		/// </summary>
		public IEnumerable<MouseEvent> MouseReleased()
		{
			for(var i = 0; i < mouseReleased.Count; i++)
				if(!mouseReleased[i].Stopped)
					yield return mouseReleased[i];
		}

		/// <summary>
		/// Returns a list of all text events in the manifest that have not been captured by an event handler.
		/// </summary>
		public IEnumerable<TextEvent> TextEntered()
		{
			for(var i = 0; i < textEntered.Count; i++)
				if(!textEntered[i].Stopped)
					yield return textEntered[i];
		}

		/// <summary>
		/// Disposes every event in the list, then empties it so the next frame starts with no
		/// events.
		/// </summary>
		private void Recycle<TEvent>(List<TEvent> events) where TEvent : Event
		{
			for(var i = 0; i < events.Count; i++)
				events[i].Dispose();
			events.Clear();
		}
	}
}
