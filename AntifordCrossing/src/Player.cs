/*
 * The player-controlled mob: WASD input moves it against Solid entities, it carries a camera
 * component, and touching a Door enters that door's target world.
 */
using Indigo;
using Indigo.Core;
using Indigo.Graphics;
using Indigo.Inputs;

namespace Antiford_Crossing
{
    public class Player : Mob
    {
        public Directional move;
        public Player()
        {
            this.move = Directional.WSAD();

            this.AddComponent(new Camera());

            this.Image = this.AddComponent<Image>(new Image(Library.GetTexture("images/jake.png")));
            this.Image.OriginX = Image.Width / 2;
            this.Image.OriginY = Image.Height;
            // X and Y are the bottom-centre of the 32 by 32 hitbox, matching the image origin.
            this.OriginX = 16;
            this.OriginY = 32;
            this.Width = this.Height = 32;
        }

        public override void Update()
        {
            base.Update();

            var tryHere = new Point(move.X, move.Y).Normalized(this.walkSpeed);

            MoveBy(tryHere.X, tryHere.Y, "Solid");

            // Probes one step along the vertical input, so pushing up or down into a door enters
            // it.
            if (Collide("Door", X, Y + move.Y) != null)
            {
                Door door = (Door)Collide("Door", X, Y + move.Y);
                door.EnterHouse();
            }
        }
    }
}
