/*
 * Tracks which mouse buttons are held and how many, changing state only on a real transition, so
 * repeated Hold or Release calls leave the count unchanged.
 */
using System.Collections.Generic;
using System.Linq;

using Indigo.Inputs;

namespace Indigo.Components.UI
{
	/// <summary>
	/// Stores information about the mouse and buttons
	/// </summary>
	internal class MouseState
	{
		private Dictionary<Mouse.Button, bool> ButtonOver;

		public int ButtonHoldCount { get; private set; }
		public bool MouseInBounds;

		public MouseState()
		{
			// Every button from Mouse.Buttons starts released; looking up any other button throws
			// KeyNotFoundException.
			ButtonOver = Mouse.Buttons().ToDictionary(button => button, button => false);
		}


		public void Hold(Mouse.Button button)
		{
			if(ButtonOver[button])
				return;
			ButtonOver[button] = true;
			// Count equals the number of buttons currently marked held.
			ButtonHoldCount++;
		}

		public void Release(Mouse.Button button)
		{
			if(!ButtonOver[button])
				return;
			ButtonOver[button] = false;
			ButtonHoldCount--;
		}

		public bool CheckMouse(Mouse.Button button)
		{
			return ButtonOver[button];
		}
	}
}
