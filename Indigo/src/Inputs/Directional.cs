/*
 * Combines two Axis objects into X and Y readings, built from four inputs, from two axes, or from
 * a hat's axes.
 */
namespace Indigo.Inputs {
	using OpenTK.Input;
	using SFML.Window;
	using Indigo;

	public class Directional {
		public bool FlipX = false;
		public bool FlipY = false;

		internal Axis xAxis, yAxis;

		public static Directional WSAD() {
			return new Directional(Keyboard.W, Keyboard.S, Keyboard.A, Keyboard.D);
		}

		public static Directional ArrowKeys() {
			return new Directional(Keyboard.Up, Keyboard.Down, Keyboard.Left, Keyboard.Right);
		}
		
		public Directional(Input up, Input down, Input left, Input right) {
			xAxis = new Axis();
			yAxis = new Axis();

			xAxis.SetInputs(left, right);
			// Up is the negative input, so Y reads -1 for up and +1 for down.
			yAxis.SetInputs(up, down);
		}

		/// <summary>
		/// The y axis comes first here, the reverse of the X, Y order of the properties.
		/// </summary>
		public Directional(Axis y, Axis x) {
			xAxis = x;
			yAxis = y;
		}

		public Directional(JoystickHat hat) {
			xAxis = hat.xAxis;
			yAxis = hat.yAxis;
		}

		/// <summary>
		/// Flipping only negates the reading; it does not change the axis itself.
		/// </summary>
		public float X { get { return xAxis.Value * (FlipX ? -1 : 1); } }
		public float Y { get { return yAxis.Value * (FlipY ? -1 : 1); } }
	}
}
