/*
 * A black doorway 32 pixels tall, placed from an Ogmo level, that links itself to the Place it
 * overlaps and switches worlds through the town when entered.
 */
using System;
using Indigo;
using Indigo.Graphics;
using Indigo.Loaders;

namespace Antiford_Crossing
{
    public class Door : Entity
    {
        public Place myHouse;
        public String Target;
        public TownWorld overWorld;

        #region Constructors
        [OgmoConstructor("width")]
        public Door(int width)
            : base()
        {
            this.SetHitbox(width, 32, 0, 0);
            this.AddComponent<Image>(Image.CreateRect(width, 32, Color.Black));
            Type = "Door";
        }
        #endregion

        public override void Added()
        {
            base.Added();
            // Takes a layer value one lower than a Place with the same bottom edge, e.g. bottom
            // 200 gives -201 against the Place's -200.
            this.Layer = -1 + -(int)base.Bottom;
            Place placeFound = Collide("Solid", X, Y) as Place;
            if (placeFound != null)
            {
                this.myHouse = placeFound;
                this.myHouse.myDoor = this;

            }
        }

        public void EnterHouse()
        {
            overWorld.SwitchToWorld(Target);
        }
    }
}
