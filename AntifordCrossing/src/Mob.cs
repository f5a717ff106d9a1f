/*
 * Base entity for walking characters: holds an inventory and animates its image with two waves
 * while it moves. The Animate coroutine compares the position with the previous frame. Moving
 * applies a wobble angle and a squash, while standing still eases the image back to upright and
 * unscaled. Update re-sorts draw depth by vertical position.
 */
using System;
using System.Collections.Generic;
using Indigo;
using Indigo.Components;
using Indigo.Core;
using Indigo.Utils;
using Antiford_Crossing.Data;

namespace Antiford_Crossing
{
    public class Mob : Entity
    {
        public float walkSpeed = 5f;
        private Wave Angle, Scale;
        protected Indigo.Graphics.Image Image;

        public Inventory Inventory;

        public Mob()
            : base()
        {
            AddComponent(new CoroutineHost()).Start(Animate());
            Angle = AddComponent(new Wave(1.0f, -5f, +5f, FP.Random.Float()));
            // The scale wave spans 0 to 1, so ScaleX ranges from 1 to 1.3 while ScaleY ranges from
            // 1 to 0.7.
            Scale = AddComponent(new Wave(.5f, 0f, 1f, FP.Random.Float()));

            Inventory = new Inventory();
        }

        public override void Update()
        {
            base.Update();
            Layer = (int)-Y;
        }

        System.Collections.IEnumerator Animate()
        {
            float lastX = X, lastY = Y;
            while (true)
            {
                // SPIN!
                if (Image != null)
                {
                    if (lastX != X || lastY != Y)
                    {
                        Image.Angle = Angle.Value;
                        Image.ScaleX = 1.0f + Scale.Value * .3f;
                        Image.ScaleY = 1.0f - Scale.Value * .3f;
                        // Faces left when X decreased since the last frame.
                        Image.FlippedX = lastX > X;
                    }
                    else
                    {
                        float angle = Image.Angle, scaleX = Image.ScaleX, scaleY = Image.ScaleY;
                        float decay = .2f;
                        Approach.Angle(ref angle, 0, decay);
                        Approach.TowardsWithDecay(ref scaleX, 1.0f, decay);
                        Approach.TowardsWithDecay(ref scaleY, 1.0f, decay);

                        Image.Angle = angle;
                        Image.ScaleX = scaleX;
                        Image.ScaleY = scaleY;
                    }
                }



                // Saved after the checks so the next frame compares against this frame's position.
                lastX = X;
                lastY = Y;

                yield return null;
            }
        }
    }
}
