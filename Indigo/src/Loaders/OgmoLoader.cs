/*
 * Turns an Ogmo level XML document into entities, one layer element at a time in document order. A
 * layer whose name was registered as a grid type becomes an entity carrying a Grid mask.
 * Otherwise, a layer whose tileset attribute was registered becomes an entity carrying a Tilemap.
 * Any other layer has each child element built by reflection into an entity of the matching class.
 * Registration must happen before BuildLevelAsArray, because each layer is looked up while it is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Indigo.Content;
using Indigo.Core;
using Indigo.Graphics;
using Indigo.Masks;

namespace Indigo.Loaders
{
    /// <summary>
    /// Builds entities from an Ogmo level: a <c>level</c> element with <c>width</c> and
    /// <c>height</c> in pixels, holding an element per layer. A registered grid layer holds rows of
    /// 0/1, a tile layer names its tileset and holds rows of comma-separated indices (-1 empty),
    /// and any other layer holds an element per entity.
    /// </summary>
    public class OgmoLoader
    {
        /// <summary>
        /// Maps a layer name to the entity type and the cell width and height.
        /// </summary>
        private Dictionary<string, Tuple<string, int, int>> gridTypes = new Dictionary<string, Tuple<string, int, int>>();
        /// <summary>
        /// Maps a tileset name to the tile width and height and the texture.
        /// </summary>
        private Dictionary<string, Tuple<int, int, Texture>> tilemapTypes = new Dictionary<string, Tuple<int, int, Texture>>();

        public void RegisterGridType(string layer, string entityType, int cellWidth, int cellHeight)
        {
            gridTypes[layer] = Tuple.Create(entityType, cellWidth, cellHeight);
        }

        public void RegisterTilemapType(string tileset, int tileWidth, int tileHeight, Texture texture)
        {
            tilemapTypes[tileset] = Tuple.Create(tileWidth, tileHeight, texture);
        }

        public Entity[] BuildLevelAsArray(XmlDocument level)
        {
            var root = level.DocumentElement;
            // Without a width or height attribute GetAttribute gives an empty string, and
            // int.Parse then throws.
            int width = int.Parse(root.GetAttribute("width")), height = int.Parse(root.GetAttribute("height"));
            var entities = new List<Entity>();
            foreach (var layer in root.ChildNodes.OfType<XmlElement>())
            {
                Tuple<string, int, int> gridType;
                Tuple<int, int, Texture> tilemapType;
                // Grid layers are checked first, so a layer registered as a grid is never read as
                // a tilemap, even if it names a known tileset.
                if (gridTypes.TryGetValue(layer.Name, out gridType))
                {
                    var grid = new Grid(width, height, gridType.Item2, gridType.Item3);
                    var rows = Rows(layer);
                    for (int row = 0; row < rows.Length; row++)
                        for (int column = 0; column < rows[row].Length; column++)
                            grid.SetTile(column, row, rows[row][column] == '1');
                    entities.Add(LayerEntity(layer, gridType.Item1, width, height, grid));
                }
                else if (tilemapTypes.TryGetValue(layer.GetAttribute("tileset"), out tilemapType))
                {
                    var tilemap = new Tilemap(tilemapType.Item3, width, height, tilemapType.Item1, tilemapType.Item2);
                    var rows = Rows(layer);
                    for (int row = 0; row < rows.Length; row++)
                    {
                        var cells = rows[row].Split(',');
                        for (int column = 0; column < cells.Length; column++)
                            tilemap.SetTile(column, row, int.Parse(cells[column]));
                    }
                    // Tile layers get a null type, unlike grid layers, which carry the registered
                    // entity type.
                    entities.Add(LayerEntity(layer, null, width, height, tilemap));
                }
                else
                {
                    entities.AddRange(layer.ChildNodes.OfType<XmlElement>().Select(BuildEntity));
                }
            }
            return entities.ToArray();
        }

        private static string[] Rows(XmlElement layer)
        {
            // Blank lines and surrounding whitespace, including a carriage return before each
            // newline, are discarded, so row i of the result is the i-th non-empty line.
            return layer.InnerText.Split('\n').Select(row => row.Trim()).Where(row => row.Length > 0).ToArray();
        }

        private static Entity LayerEntity(XmlElement layer, string type, int width, int height, Component component)
        {
            var entity = new Entity { Name = layer.Name, Type = type, Width = width, Height = height };
            entity.AddComponent(component);
            return entity;
        }

        /// <summary>
        /// Calls the [OgmoConstructor] of the Entity class named like the element; x and y set X
        /// and Y, and any other attribute naming a public field or property sets it.
        /// </summary>
        private static Entity BuildEntity(XmlElement element)
        {
            // Searches every loaded assembly for an Entity subclass with the element's simple
            // name; First throws if there is none and takes the first if there are several.
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes())
                .First(t => t.Name == element.Name && t.IsSubclassOf(typeof(Entity)));
            var constructor = type.GetConstructors().First(c => c.GetCustomAttribute<OgmoConstructorAttribute>() != null);
            var names = constructor.GetCustomAttribute<OgmoConstructorAttribute>().Names;
            var parameters = constructor.GetParameters();
            // Each name in the attribute is read from the element and converted to the parameter
            // at the same position, so the names must follow the constructor's parameter order.
            var entity = (Entity)constructor.Invoke(names.Select((name, i) => Convert(element.GetAttribute(name), parameters[i].ParameterType)).ToArray());
            // Runs after construction, so an attribute also used as a constructor argument is
            // applied again if it matches a field or property.
            foreach (XmlAttribute attribute in element.Attributes)
            {
                var field = type.GetField(attribute.Name);
                var property = type.GetProperty(attribute.Name);
                // x and y take precedence over any field or property with the same name.
                if (attribute.Name == "x")
                    entity.X = (float)Convert(attribute.Value, typeof(float));
                else if (attribute.Name == "y")
                    entity.Y = (float)Convert(attribute.Value, typeof(float));
                else if (field != null)
                    field.SetValue(entity, Convert(attribute.Value, field.FieldType));
                else if (property != null && property.CanWrite)
                    property.SetValue(entity, Convert(attribute.Value, property.PropertyType));
            }
            return entity;
        }

        private static object Convert(string value, Type type)
        {
            // Uses the invariant culture, so a value like 1.5 parses the same whatever the
            // machine's locale.
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
