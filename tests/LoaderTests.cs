/*
 * OgmoLoader turns one level XML into entities. A grid type and a tilemap type are registered
 * first, under the layer name "Walls" and the tileset name "S". Building the level gives four
 * entities: a Walls grid entity, a Ground tilemap entity, and a Place and a Door read from the
 * Stuff layer with their attributes.
 */
using System.Linq;
using System.Xml;
using Antiford_Crossing;
using Indigo;
using Indigo.Graphics;
using Indigo.Loaders;
using Indigo.Masks;
using Xunit;

namespace Tests
{
    public class LoaderTests
    {
        [Fact]
        public void BuildsEntitiesGridsAndTilemaps()
        {
            Library.AddPath("assets");
            var xml = new XmlDocument();
            // Walls holds one digit per cell, one row per line. Ground holds comma-separated tile
            // indexes, where -1 comes back as -1. The Door has no height attribute.
            xml.LoadXml("<level width='96' height='64'><Walls>011\n100</Walls><Ground tileset='S'>-1,2,0\n3,-1,1</Ground>"
                + "<Stuff><Place x='3' y='4.5' width='40' height='20' Name='Mill'/><Door x='7' y='8' width='24' Target='Mill'/></Stuff></level>");
            var loader = new OgmoLoader();
            loader.RegisterGridType("Walls", "wall", 32, 32);
            loader.RegisterTilemapType("S", 32, 32, Library.GetTexture("images/BasicColorSheet.png"));
            var all = loader.BuildLevelAsArray(xml);
            Assert.Equal(4, all.Length);

            var walls = all.Single(e => e.Name == "Walls");
            Assert.Equal("wall", walls.Type);
            var grid = walls.GetComponent<Grid>();
            // Index i maps to column i % 3 and row i / 3, so the six cells are read row by row.
            Assert.Equal("011100", string.Concat(Enumerable.Range(0, 6).Select(i => grid.GetTile(i % 3, i / 3) ? 1 : 0)));

            var tiles = all.Single(e => e.Name == "Ground").GetComponent<Tilemap>();
            Assert.Equal(new[] { -1, 2, 0, 3, -1, 1 }, Enumerable.Range(0, 6).Select(i => tiles.GetTile(i % 3, i / 3)));

            var place = all.OfType<Place>().Single();
            // Positions come back as floats (4.5 is kept) and sizes as ints.
            Assert.Equal(new object[] { 3f, 4.5f, 40, 20, "Mill" }, new object[] { place.X, place.Y, place.Width, place.Height, place.Name });
            var door = all.OfType<Door>().Single();
            Assert.Equal(new object[] { 7f, 8f, 24, "Mill" }, new object[] { door.X, door.Y, door.Width, door.Target });
        }
    }
}
