/*
 * Drives a townsperson that walks from trip to trip by messaging the pathing entity. Once added,
 * it asks for a random path. The SetPath reply starts WalkPath, and the end of each walk calls
 * SeekRandomGood. That picks a wanted item and requests a path to the door of a supplier that
 * makes it, so each arrival leads to the next trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Indigo;
using System.IO;
using Indigo.Solvers;
using Indigo.Core;
using Indigo.Utils;
using Indigo.Graphics;
using Antiford_Crossing.Data;
using Indigo.Components;

namespace Antiford_Crossing
{
    public class Citizen : Mob
    {
        CoroutineHost CoHost;
        static int IDs = 0;
        int ID;
        public Citizen()
            : base()
        {
            CoHost = AddComponent(new CoroutineHost());
            string filename = FP.Choose.Option(Library.GetFilenames("images/citizens/", "*").ToArray());
            Image = AddComponent(new Indigo.Graphics.Image(Library.GetTexture(filename)));
            // Origin 16, 64 anchors the image so the entity position sits at that pixel of the
            // sprite.
            Image.OriginX = 16;
            AddComponent(new DesireDisplay());
            Image.OriginY = 64;

            AddResponse(Messages.SetPath, OnGetPath);
        }

        private void OnGetPath(params object[] args)
        {
            CoHost.Start(WalkPath(args[0] as AStar.Path));
        }

        public override void Added()
        {
            base.Added();
            World.BroadcastMessage(Messages.GetRandomPath, this);
        }

        private void SeekRandomGood()
        {
            String item = FP.Choose.Option(new string[]{"wheat", "wine", "book", "apple", "pear", "cash", "fish"});
            if (ID == 1)
                FP.Log(item);
            TownWorld world = World as TownWorld;
            SupplyDb db = world.SupplyDatabase;

            // get the list of suppliers
            List<Supplier.Action> actions = new List<Supplier.Action>();
            foreach (var supplier in db.GetSuppliersForOutput(item))
                actions.AddRange(supplier.GetActionsForOutput(item));

            // Scores every candidate action with the inventory cost heuristic and keeps the
            // highest. With no supplier for the item the result is null and no trip is requested.
            Supplier.Action action = actions
                .Select(candidate => new { Cost = Inventory.GetCostHeuristic(candidate), Action = candidate })
                .OrderByDescending(entry => entry.Cost)
                .Select(entry => entry.Action)
                .FirstOrDefault();
            if (action != null)
            {
                if (ID == 1)
                    FP.Log(action);
                var supplier = action.Parent;
                // Targets a point 64 pixels below the door's position.
                float x = supplier.Place.myDoor.X, y = supplier.Place.myDoor.Y + 64;
                World.BroadcastMessage(Messages.GetPath, this, x, y);

                OnMessage(DesireDisplay.Message.Change, item);
            }
        }

        public override void Update()
        {
            base.Update();
            
        }

        System.Collections.IEnumerator WalkingPath;
        System.Collections.IEnumerator WalkPath(AStar.Path path)
        {
            if (ID == 13)
            {
                World.AddGraphic(Image.CreateCircle(16, Color.Blue), path.Last.X * 32f, path.Last.Y * 32f);
            }
            // stop the old walking path task
            CoHost.Stop(WalkingPath);

            // remember the current walking path task
            WalkingPath = CoHost.Current;

            // if we are at the door
            if (path.Count == 0)
                yield break;

            // Path nodes are grid cells, each turned into the pixel centre of a 32-pixel tile,
            // e.g. cell (2, 3) becomes (80, 112).
            PathNode current = path.First;

            // while there is more path to walk,
            while (path.Remaining != 0)
            {
                // initial point
                float x = 16 + current.X * 32f,
                    y = 16 + current.Y * 32f;

                // not at initial while
                while (FP.Distance(X, Y, x, y) > 4)
                {
                    // The 4-pixel stop radius exceeds the 3.5-pixel step, so a straight approach
                    // lands inside it rather than overshooting past the node.
                    MoveTowards(x, y, 3.5f, "Solid");
                    yield return null;
                }

                yield return null;
                // go into next path
                current = path.Pop();
            }

            // Reached only when the whole path has been walked, not when a newer path stops this
            // coroutine.
            SeekRandomGood();
        }

        public enum Messages
        {
            SetPath,
            GetRandomPath,
            GetPath
        }
    }
}
