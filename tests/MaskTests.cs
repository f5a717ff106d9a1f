/*
 * Entity collision is tested against hitboxes and against a level-sized Grid, where only set cells
 * are solid. Movement is tested with MoveBy, which stops at solids and keeps sub-pixel remainders,
 * and with MoveTowards. The last test loads the town, holds the shared W key and checks that the
 * player enters the bank only when standing under its door.
 */
using System.Linq;
using Antiford_Crossing;
using Antiford_Crossing.Data;
using Indigo;
using Indigo.Inputs;
using Indigo.Masks;
using Xunit;

namespace Tests
{
    public class MaskTests
    {
        [Fact]
        public void CollideFindsFirstOverlapOfTypeByHitboxOrGrid()
        {
            var w = new World();
            var a = w.Add(new Entity { Width = 10, Height = 10 });
            var b = w.Add(new Entity { Type = "S", X = 20, Width = 10, Height = 10 });
            w.Add(new Entity { Type = "S", X = 22, Width = 10, Height = 10 });
            var dot = w.Add(new Entity { Type = "S" });
            // Sized like the level, as OgmoLoader makes it: only the Grid's set cells are solid.
            var g = w.Add(new Entity { Type = "G", X = 100, Y = 100, Width = 40, Height = 20 });
            g.AddComponent(new Grid(40, 20, 10, 10)).SetTile(2, 1);
            w.UpdateLists();
            // Collide tests a position without moving there. At x 15, entity a spans 15..25 and
            // overlaps both S boxes; the one added first is returned, and a's X stays 0.
            Assert.Same(b, a.Collide("S", 15, 0));
            Assert.Equal(0, a.X);
            // At x 10, entity a spans 10..20 and only touches b's edge at 20, which does not count
            // as an overlap.
            Assert.Null(a.Collide("S", 10, 0));
            Assert.Null(a.Collide("T", 15, 0));
            Assert.Null(a.Collide("S", -5, -5));
            // An entity with no size overlaps nothing, even inside a box.
            Assert.Null(dot.Collide("S", 25, 5));
            // The set cell (2, 1) covers x 120..130 and y 110..120. Entity a at (115, 105)
            // overlaps its corner. At (110, 110) and at (125, 100), entity a only touches its
            // edge.
            Assert.Same(g, a.Collide("G", 120, 110));
            Assert.Same(g, a.Collide("G", 115, 105));
            Assert.Null(a.Collide("G", 110, 110));
            Assert.Null(a.Collide("G", 125, 100));
            // TownPathing walks the inverted grid: its one valid cell is the one left clear.
            var grid = new Grid(64, 32, 32, 32);
            grid.SetTile(0, 0);
            // The grid has 2 columns and 1 row. Cell (0, 0) is set, so cell (1, 0) at pixel (32,
            // 0) is the only clear one, and the grid itself is left unchanged.
            var p = new TownPathing(grid).GetRandomValidPosition();
            Assert.Equal((32f, 0f), (p.X, p.Y));
            Assert.True(grid.GetTile(0, 0));
        }

        [Fact]
        public void MoveByStepsStopsAtSolidsAndKeepsFractions()
        {
            var w = new World();
            var m = w.Add(new Entity { Width = 10, Height = 10 });
            w.Add(new Entity { Type = "Solid", X = 25, Y = -5, Width = 1, Height = 20 });
            w.UpdateLists();
            // Three moves of 0.4 make 1.2. X reads 1, and the remaining 0.2 carries into later
            // moves.
            for (int i = 0; i < 3; i++) m.MoveBy(0.4f, 0, "Solid");
            Assert.Equal(1, m.X);
            // The solid starts at x 25 and the mover is 10 wide, so it stops at x 15. The y move
            // of 3 is not blocked.
            m.MoveBy(100, 3, "Solid");
            Assert.Equal((15f, 3f), (m.X, m.Y));
            // From (15, 3), the target lies (30, 40) away, a distance of 50. A step of 10 moves
            // (6, 8), to (21, 11). The next target is 1 away, within the step, so the mover lands
            // on it exactly.
            m.MoveTowards(45, 43, 10);
            Assert.Equal((21f, 11f), (m.X, m.Y));
            m.MoveTowards(22, 11, 10);
            Assert.Equal((22f, 11f), (m.X, m.Y));
        }

        [Fact]
        public void PlayerStopsAtPlaceAndEntersItsDoorWalkingUp()
        {
            Library.AddPath("assets");
            var town = new TownWorld();
            FP.World = town;
            FP.SwitchWorld();
            town.UpdateLists();
            var player = town.Entities.OfType<Player>().Single();
            var bank = town.Entities.OfType<Place>().Single(e => e.Name == "Bank");
            // The bank spans x 928..1088 down to y 192; its door x 992..1024.
            player.X = 944;
            player.Y = 230;
            Keyboard.W.Update(true);
            // At x 944 the player is under the bank but not under its door, so holding W stops it
            // at y 224 and the world does not change.
            for (int i = 0; i < 3; i++) town.Update();
            Assert.Equal((944f, 224f), (player.X, player.Y));
            Assert.Same(town, FP.World);
            // At x 1008 the player is within the door's span, so one more update enters the bank,
            // and the switch makes the bank's interior current. W is released afterwards so that
            // later users of the shared key find it up.
            player.X = 1008;
            town.Update();
            Keyboard.W.Update(false);
            FP.SwitchWorld();
            Assert.NotNull(bank.myWorld);
            Assert.Same(bank.myWorld, FP.World);
        }
    }
}
