/*
 * Holds a value from -1 to 1 taken from a pair of inputs, or a freely set float when no pair is
 * bound.
 */
namespace Indigo.Inputs {
	using System;

	using Indigo.Inputs;
	using SFML.Window;

	public class Axis {
		float _value;

		bool useInputs = false;

		Input positive, negative;

		/// <summary>
		/// With inputs bound, each read recomputes and overwrites the stored value: negative held
		/// gives -1, positive +1, both 0.
		/// </summary>
		public float Value {
			get {
				if (useInputs) {
					_value = 0;
					if (negative.Down) _value--;
					if (positive.Down) _value++;
					return _value;
				} else {
					return _value;
				}
			}
			set {
				_value = value;
			}
		}
		
		public Axis() {

		}
		
		public void SetInputs(Input negative, Input positive) {
			if (negative != null && positive != null) {
				this.negative = negative;
				this.positive = positive;
				useInputs = true;
			} else if (negative == null && positive == null) {
				this.negative = null;
				this.positive = null;
				useInputs = false;
			} else {
				// Throwing leaves any earlier pair in place.
				throw new Exception("Both inputs must be null, or neither.");
			}
		}

		public void ClearInputs() {
			SetInputs(null, null);
		}
	}
}
