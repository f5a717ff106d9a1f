/*
 * These tests build the real town world and check how it is wired: places, doors, interiors and
 * suppliers, the counts of citizens, door travel into and out of interiors, a citizen walking to a
 * supplier of the good it wants, and ObtainItem. Town() sets the screen size, the asset path and
 * the current world before any test reads town.Entities. The engine's world and frame time are
 * static, so every test that uses the town sets them up again through Town() and assigns
 * FP.Elapsed itself.
 */
using System.Linq;
using Antiford_Crossing;
using Antiford_Crossing.Data;
using Antiford_Crossing.Tasks;
using Indigo;
using Kodo;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        /// <summary>
        /// The goods a citizen may choose. One test checks that every supplier of each good has a
        /// door, and another checks that the good a citizen picks is one of these.
        /// </summary>
        static readonly string[] Goods = { "wheat", "wine", "book", "apple", "pear", "cash", "fish" };

        static TownWorld Town()
        {
            // The screen size is assigned before the TownWorld is constructed, so the world is
            // built against these dimensions.
            FP.Width = 1024; FP.Height = 480; FP.HalfWidth = 512; FP.HalfHeight = 240;
            Library.AddPath("assets");
            var town = new TownWorld();
            // The entity lists are refreshed before the world is switched in, so the tests find
            // the added entities in town.Entities.
            town.UpdateLists();
            FP.World = town;
            FP.SwitchWorld();
            return town;
        }

        [Fact]
        public void TownLinksPlacesSuppliersDoorsAndWorlds()
        {
            var town = Town();
            var places = town.Entities.OfType<Place>().ToList();
            foreach (var p in places)
            {
                Assert.Same(p, p.myDoor.myHouse);
                Assert.Same(town, p.myDoor.overWorld);
                // A place has an interior world exactly when a map file named after it exists, so
                // this check covers places with and without maps.
                Assert.Equal(Library.FileExists($"maps/{p.Name}.oel"), p.myWorld != null);
                var s = town.SupplyDatabase.GetSupplierByName(p.Name);
                if (s != null) Assert.Same(p, s.Place);
            }
            // Both kinds of place must exist, so the check above has really tested both cases.
            Assert.Contains(places, p => p.myWorld == null);
            Assert.Contains(places, p => p.myWorld != null);
            foreach (var good in Goods)
                Assert.All(town.SupplyDatabase.GetSuppliersForOutput(good), s => Assert.NotNull(s.Place.myDoor));
            // The town holds exactly 100 citizens.
            Assert.Equal(100, town.Entities.OfType<Citizen>().Count());
        }

        [Fact]
        public void DoorsSwitchToInteriorAndBack()
        {
            var town = Town();
            var doors = town.Entities.OfType<Door>().ToList();
            var door = doors.First(d => d.myHouse.myWorld != null);
            var inside = door.myHouse.myWorld;
            door.EnterHouse();
            FP.SwitchWorld();
            Assert.Same(inside, FP.World);
            // A door whose house has no interior changes nothing: after the switch the world is
            // still the interior entered above.
            doors.First(d => d.myHouse.myWorld == null).EnterHouse();
            FP.SwitchWorld();
            Assert.Same(inside, FP.World);
            inside.UpdateLists();
            // An interior holds exactly one door. It targets "Town" and leads back to the same
            // town instance, not a new one.
            var exit = inside.Entities.OfType<Door>().Single();
            Assert.Equal("Town", exit.Target);
            exit.EnterHouse();
            FP.SwitchWorld();
            Assert.Same(town, FP.World);
        }

        [Fact]
        public void CitizenWalksToSupplierOfChosenGood()
        {
            var town = Town();
            // Each Update is one 60th of a second, so each loop of 3000 frames allows about 50
            // seconds of game time.
            FP.Elapsed = 1 / 60f;
            Citizen walker = null;
            string good = null;
            // Only the first citizen to announce a change of desire is recorded, along with the
            // good passed as the message's first argument. Later changes from other citizens are
            // ignored.
            foreach (var c in town.Entities.OfType<Citizen>())
                c.AddResponse(DesireDisplay.Message.Change, a => { if (walker == null) { walker = c; good = (string)a[0]; } });
            for (int i = 0; i < 3000 && walker == null; i++) { town.UpdateLists(); town.Update(); }
            Assert.Contains(good, Goods);
            var targets = town.SupplyDatabase.GetSuppliersForOutput(good).Select(s => s.Place.myDoor).ToList();
            // A citizen counts as arrived when it is within 4 pixels of the point 16 right of and
            // 80 below any supplier door for its good.
            bool Near() => targets.Any(d => FP.Distance(walker.X, walker.Y, d.X + 16, d.Y + 80) <= 4);
            for (int i = 0; i < 3000 && !Near(); i++) { town.UpdateLists(); town.Update(); }
            Assert.True(Near());
        }

        [Fact]
        public void ObtainItemSucceedsOnlyWhenHeld()
        {
            var inv = new Inventory();
            inv.Change("fish", 2);
            var db = new SupplyDb();
            // ObtainItem succeeds only when the inventory holds at least the amount asked for. Two
            // fish out of 2 held succeeds, three fails, and wine, which is not held at all, fails.
            Assert.Equal(TaskResult.Success, new ObtainItem(inv, db, "fish", 2).Run(new KodoData()));
            Assert.Equal(TaskResult.Failure, new ObtainItem(inv, db, "fish", 3).Run(new KodoData()));
            Assert.Equal(TaskResult.Failure, new ObtainItem(inv, db, "wine", 1).Run(new KodoData()));
            // Running ObtainItem leaves the inventory as it was: fish is still the only item, and
            // there are still 2 of them.
            var items = inv.Items();
            Assert.True(items.MoveNext());
            Assert.Equal("fish", items.Current);
            Assert.False(items.MoveNext());
            Assert.Equal(2, inv.GetQuantity("fish"));
        }
    }
}
