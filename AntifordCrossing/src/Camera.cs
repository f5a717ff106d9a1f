/*
 * Makes the screen camera follow its parent entity: each update eases it toward the parent, then
 * clamps it so the view stays inside the world, centring worlds narrower or shorter than the
 * screen. The clamp bounds are fixed once in ParentAdded.
 */
using System;
using Indigo;
using Indigo.Core;
using Indigo.Utils;

namespace Antiford_Crossing
{
    public class Camera : Component
    {
        Point Size;

        public Camera()
            : base()
        {

        }

        public override void ParentAdded()
        {
            GameWorld world = Parent.World as GameWorld;
            // Upper clamp bound, e.g. a 1000-wide world on a 640-wide screen gives 1000 - 320 =
            // 680, so X stays within 320 to 680.
            Size = new Point(
                Math.Max(FP.Width, world.Width) - FP.HalfWidth,
                Math.Max(FP.Height, world.Height) - FP.HalfHeight);
        }

        public override void Update()
        {
            base.Update();

            GameWorld world = Parent.World as GameWorld;

            Approach.TowardsWithDecay(ref FP.Camera.X, Parent.X, 0.1f);
            Approach.TowardsWithDecay(ref FP.Camera.Y, Parent.Y, 0.1f);

            float xOff = 0;
            // A 400-wide world on a 640-wide screen gives an offset of 120, which centres it.
            if (world.Width < FP.Width) xOff = (FP.Width - world.Width) / 2f;

            float yOff = 0;
            if (world.Height < FP.Height) yOff = (FP.Height- world.Height) / 2f;

            FP.Camera.X = FP.Clamp(FP.Camera.X, FP.HalfWidth, Size.X) - xOff;
            FP.Camera.Y = FP.Clamp(FP.Camera.Y, FP.HalfHeight, Size.Y) - yOff;
        }
    }
}
