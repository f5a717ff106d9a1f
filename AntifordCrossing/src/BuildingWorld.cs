/*
 * Builds an interior world from the Ogmo level named after the building, sized by its Ground
 * layer, with the player spawned just above the level's Door; that Door is handed the town so
 * stepping into it returns there.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Indigo;
using Indigo.Core;
using Indigo.Graphics;
using Indigo.Loaders;

using System.Xml;
#endregion

namespace Antiford_Crossing
{
    public class BuildingWorld : GameWorld
    {
        public BuildingWorld(string worldName, TownWorld overWorld)
            : base()
        {
            OgmoLoader loader = new OgmoLoader();
            XmlDocument buildingMap = Library.GetXml(String.Format("maps/{0}.oel", worldName));

            loader.RegisterGridType("Pathing", "pathing", 32, 32);
            loader.RegisterTilemapType("BasicSheet", 32, 32, Library.GetTexture("images/BasicColorSheet.png"));

            List<Entity> BuildingEntities = new List<Entity>(loader.BuildLevelAsArray(buildingMap));

            Entity ground = BuildingEntities.Find(e => e.Name == "Ground");
            var pathingGrids = BuildingEntities.Where(e => e.Name == "Pathing");

            this.Width = ground.Width;
            this.Height = ground.Height;

            foreach (var pg in pathingGrids)
            {
                // Tagging every pathing grid Solid makes Player.MoveBy treat them as walls.
                pg.Type = "Solid";
            }

            Door door = BuildingEntities.Find(e => e is Door) as Door;
            door.overWorld = overWorld;
            // Player hitboxes end at their Y and door hitboxes start at theirs, so Y - 20 leaves a
            // 20-pixel gap and the player does not re-enter the door at once.
            this.Add<Player>(new Player() { X = door.X, Y = door.Y - 20 });

            this.AddList(BuildingEntities);
        }
    }
}
