/*
 * Ground entity that copies a level's tilemap into an animated one and makes the animation speed
 * swell and ease over time by driving its rate from a wave.
 */
#region Using Statements

using System;
using System.Collections.Generic;
using Indigo;
using Indigo.Components;
using Indigo.Core;
using Indigo.Graphics;
#endregion
namespace Antiford_Crossing.WorldObjects
{
#region Class Tiles
    public class Tiles : Entity
    {
#region Constructors
        public Tiles(Tilemap tilemap)
            : base()
        {
            Tilemap = new AnimatedTilemap(Library.GetTexture("images/BasicColorSheet.png"), tilemap.Width, tilemap.Height, 32, 32);
            tilemap.CopyTo(Tilemap);

            float animationFreq = 2.5f;
            Tilemap.Animate(FP.Frames(new int[] { 8, 9, 10, 11 }), animationFreq);
            Tilemap.Animate(FP.Frames(new int[] { 12, 13, 14, 15 }), animationFreq);
            // Tiles 12 to 15 cycle through the same four frames, each sequence starting one frame
            // later than the one before.
            Tilemap.Animate(FP.Frames(new int[] { 13, 14, 15, 12 }), animationFreq);
            Tilemap.Animate(FP.Frames(new int[] { 14, 15, 12, 13 }), animationFreq);
            Tilemap.Animate(FP.Frames(new int[] { 15, 12, 13, 14 }), animationFreq);
            this.AddComponent<AnimatedTilemap>(Tilemap);

            this.Wave = this.AddComponent<Wave>(new Wave(2f, 0.7f, 1.5f));
        }
#endregion
#region Methods
        public override void Update()
        {
            base.Update();
            // Rate is reset from the wave every update, so any rate set elsewhere is overwritten.
            this.Tilemap.Rate = this.Wave.Value;
        }
#endregion
#region Members
        private AnimatedTilemap Tilemap;
        private Wave Wave;
#endregion
    }
#endregion
}
