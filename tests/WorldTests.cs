/*
 * Tests of world and component lifecycles: batched entity adds through UpdateLists, a component
 * dropped before it is applied, message dispatch order, staged world switching with the camera,
 * and the FP random and math helpers. The tests build their own worlds and entities, but FP's
 * current world and camera are shared statics.
 */
using System.Collections.Generic;
using System.Linq;
using Antiford_Crossing;
using Indigo;
using Indigo.Core;
using Xunit;

namespace Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Probe copies the Door's house when it joins, showing whether myHouse was set before
        /// ParentAdded ran; the cast means it only works on a Door.
        /// </summary>
        class Probe : Component
        {
            public Place House;
            public override void ParentAdded() => House = ((Door)Parent).myHouse;
        }

        [Fact]
        public void UpdateListsAddsBatchThenRunsAddedAndManagers()
        {
            Library.AddPath("assets");
            // The ctor adds the map before SupplyDatabase exists and PlaceManager.Added reads World:
            // PlaceManager.EntityAdded throws if either rule breaks.
            var town = new TownWorld();
            var door = new Door(32) { X = 1420, Y = 640 };
            var probe = door.AddComponent(new Probe());
            var shed = new Place(96, 64, "Shed") { Name = "Shed", X = 1400, Y = 600 };
            // AddList only queues both entities; they join the world at UpdateLists, as the null
            // World check shows.
            town.AddList(new Entity[] { door, shed });
            Assert.Null(door.World);
            town.UpdateLists();
            // The door's Added finds the place listed after it; ParentAdded comes after Added.
            Assert.Same(door, shed.myDoor);
            Assert.Same(shed, probe.House);
            Assert.All(town.Entities.OfType<Door>(), d =>
            {
                Assert.Same(town, d.overWorld);
                Assert.NotNull(d.myHouse);
            });
        }

        [Fact]
        public void ComponentRemovedBeforeUpdateListsIsNeverAdded()
        {
            var entity = new Entity();
            var probe = entity.AddComponent(new Probe());
            // Removing before UpdateLists cancels the pending add, so the component never joins
            // and stays free.
            entity.Components.Remove(probe);
            entity.Components.UpdateLists();
            Assert.Null(entity.GetComponent<Probe>());
            Assert.Same(probe, new Entity().AddComponent(probe));  // free to join another
        }

        [Fact]
        public void MessagesRunEntityResponsesThenComponentsAndReachEveryEntity()
        {
            var w = new World();
            var log = new List<string>();
            var ping = Citizen.Messages.GetPath;
            Entity a = w.Add(new Entity { Name = "a" }), b = w.Add(new Entity { Name = "b" });
            foreach (var e in new[] { a, b })
            {
                e.AddComponent(new Component()).AddResponse(ping, x => log.Add(e.Name + "c" + x[0]));
                e.AddResponse(ping, x => log.Add(e.Name + "e" + x[0]));
            }
            w.UpdateLists();
            a.OnMessage(ping, 1);
            w.BroadcastMessage(ping, 2);
            // Entity responses run before component responses; the direct message reaches only a,
            // and the broadcast reaches a then b.
            Assert.Equal(new[] { "ae1", "ac1", "ae2", "ac2", "be2", "bc2" }, log);
        }

        [Fact]
        public void WorldSwitchWaitsAndCameraIsTheCurrentWorlds()
        {
            World a = new World(), b = new World();
            FP.World = a;
            FP.SwitchWorld();
            // Assigning FP.World stages the next world; the null after it leaves b staged, and a
            // stays current until a switch.
            FP.World = b;
            FP.World = null; // a door to a place without an interior
            Assert.Same(a, FP.World);
            FP.SwitchWorld();
            FP.SwitchWorld();
            Assert.Same(b, FP.World);
            ref float x = ref FP.Camera.X; // Camera.cs eases through ref FP.Camera.X
            // Writing through the reference changes b's camera, so FP.Camera is the current
            // world's.
            x = 7;
            Assert.Equal(7, b.Camera.X);
        }

        [Fact]
        public void RandomChoiceAndMathHelpers()
        {
            var seen = new HashSet<int>();
            // Two hundred draws make it very likely that every value shows up; seeing 1 from
            // Int(0, 1) shows the upper bound is inclusive.
            for (int i = 0; i < 200; i++)
            {
                seen.Add(FP.Random.Int(0, 1));
                seen.Add(FP.Choose.From(new[] { 5, 6 }));
                seen.Add(FP.Choose.Option(8, 9));
            }
            Assert.Equal(new[] { 0, 1, 5, 6, 8, 9 }, seen.OrderBy(v => v));
            Assert.Equal(3, FP.Random.Int(3, 3));
            // (-3, 4) has length 5, so scaling to length 10 doubles it to (-6, 8).
            var p = new Point(-3, 4).Normalized(10);
            Assert.Equal(-6, p.X, 3);
            Assert.Equal(8, p.Y, 3);
            p = new Point().Normalized(5); // a standing Player
            Assert.Equal((0f, 0f), (p.X, p.Y));
            Assert.Equal(new[] { 4, 2 }, FP.Frames(4, 2));
            // The points differ by 3 and 4, so the distance is 5.
            Assert.Equal(5, FP.Distance(1, 1, 4, 5));
            // Clamping to 0..3 turns -1 into 0, keeps 2, and turns 9 into 3.
            Assert.Equal(new[] { 0f, 2f, 3f }, new[] { FP.Clamp(-1, 0, 3), FP.Clamp(2, 0, 3), FP.Clamp(9, 0, 3) });
        }
    }
}
