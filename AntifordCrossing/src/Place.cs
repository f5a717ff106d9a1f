/*
 * A building footprint placed from an Ogmo level, drawn as a red rectangle and tagged Solid so it
 * blocks movement and Door.Added can find it.
 */
#region Using Statements
using System;
using Indigo;
using Indigo.Graphics;
using Indigo.Loaders;

using Antiford_Crossing.Data;
#endregion

namespace Antiford_Crossing
{
    public class Place : Entity
    {
        public Door myDoor;
        public Supplier Supplier;
        public BuildingWorld myWorld;

        #region Constructors
        [OgmoConstructor("width", "height", "Name")]
        public Place(int width, int height, string Name)
            : base()
        {
            this.Width = width;
            this.Height = height;
            this.AddComponent<Image>(Image.CreateRect(width, height, Color.Red));        // Test graphic
            this.Type = "Solid";
            // Layer is the negated bottom edge, so places further down the screen get smaller
            // layer values.
            base.Layer = (int)-base.Bottom;
        }
        #endregion
    }
}
