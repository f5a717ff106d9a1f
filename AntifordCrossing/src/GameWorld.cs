/*
 * Base world that stores a level size set by subclasses and zooms the camera with the mouse wheel.
 */
using Indigo;
using Indigo.Graphics;
using Indigo.Inputs;

namespace Antiford_Crossing
{
    public class GameWorld : World
    {
        public float Width
        {
            get;
            protected set;
        }
        public float Height
        {
            get;
            protected set;
        }

        public GameWorld()
        {
        }

        public override void Update()
        {
            base.Update();

            // Each wheel unit changes the scale by 0.1, so one notch up from 1 gives 1.1.
            this.Camera.Scale += Indigo.Inputs.Mouse.WheelDelta * 0.1f;
        }
    }
}
