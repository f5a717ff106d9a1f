/*
 * Builds the town from the Fen_Byen Ogmo level, filling it with an animated ground, a pathing
 * grid, 100 citizens, the player and the level's remaining entities. It also owns the supply
 * database and a name-to-world table, registered with itself as Town, through which doors switch
 * the engine's active world.
 */
#region Using Statements
using System.Collections.Generic;
using Indigo;
using Indigo.Core;
using Indigo.Graphics;
using Indigo.Loaders;
using Indigo.Masks;
using Antiford_Crossing.WorldObjects;
using Antiford_Crossing.Data;
using System.Xml;
using Kodo;
#endregion

namespace Antiford_Crossing
{
    public class TownWorld : GameWorld
    {
        public TownPathing Pathing;
        public SupplyDb SupplyDatabase;
        private Dictionary<string, GameWorld> WorldLookup;

        #region Constructors
        public TownWorld()
            : base()
        {
            // Entities are loaded before SupplyDatabase and WorldLookup are created, so nothing
            // run inside LoadEntities can use them.
            LoadEntities();

            SupplyDatabase = new SupplyDb();
            WorldLookup = new Dictionary<string, GameWorld>();
            SetWorldName("Town", this);
        }
        #endregion

        #region Routines
        private void LoadEntities()
        {
            this.AddManager<PlaceManager>(new PlaceManager());
            this.AddManager<DoorManager>(new DoorManager());
            
            OgmoLoader loader = new OgmoLoader();
            XmlDocument fenMap = Library.GetXml("maps/Fen_Byen.oel");

            loader.RegisterGridType("Pathing", "pathing", 32, 32);
            loader.RegisterTilemapType("BasicSheet", 32, 32, Library.GetTexture("images/BasicColorSheet.png"));

            List<Entity> FenEntities = new List<Entity>(loader.BuildLevelAsArray(fenMap));

            Entity ground = FenEntities.Find(e => e.Name == "Ground");
            Entity pathingGrid = FenEntities.Find(e => e.Name == "Pathing");
			
			this.Width = ground.Width;
            this.Height = ground.Height;

            // Ground is removed from the list because it is added separately, wrapped in an
            // animated Tiles entity.
            FenEntities.Remove(ground);

            this.Add<Tiles>(new Tiles(ground.GetComponent<Tilemap>()));
            this.Pathing = this.Add<TownPathing>(new TownPathing(pathingGrid.GetComponent<Grid>()));


            for (int n = 0; n < 100; n++)
            {
                // Each citizen starts at a random position the pathing grid accepts as valid.
                var p = this.Pathing.GetRandomValidPosition();
                Citizen npc = new Citizen() { X = p.X, Y = p.Y };
                this.Add(npc);
            }

            this.Add<Player>(new Player { X = FP.HalfWidth, Y = FP.HalfHeight });
			
			this.AddList(FenEntities);
        }

        public void SetWorldName(string name, GameWorld world)
        {
            this.WorldLookup[name] = world;
        }

        public void SwitchToWorld(string target)
        {
            GameWorld w;
            
            if (WorldLookup.TryGetValue(target, out w))
            {
                // A name with no registered world leaves the current world unchanged.
                Indigo.FP.World = w;
            }
        }
        #endregion
    }
}
