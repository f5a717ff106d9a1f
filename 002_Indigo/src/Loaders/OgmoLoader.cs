using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace Indigo.Loaders
{
    /// <summary>
    /// Builds entities from an Ogmo level: a root element <c>level</c> with <c>width</c> and
    /// <c>height</c> in pixels, holding one element per layer. A layer registered as a grid holds
    /// rows of 0/1 and becomes an entity with a Grid; a layer whose <c>tileset</c> attribute names
    /// a registered tileset holds rows of comma-separated tile indices (-1 empty) and becomes an
    /// entity with a Tilemap; any other layer holds one element per entity.
    /// </summary>
    public class OgmoLoader
    {
        /// <summary>
        /// What a grid layer becomes: the entity type and the size of one cell.
        /// </summary>
        private class GridType
        {
            public string EntityType;
            public int CellWidth;
            public int CellHeight;
        }

        /// <summary>
        /// What a tile layer becomes: the sheet and the size of one tile.
        /// </summary>
        private class TilemapType
        {
            public int TileWidth;
            public int TileHeight;
            public Indigo.Content.Texture Texture;
        }

        /// <summary>
        /// Keyed by layer name.
        /// </summary>
        private Dictionary<string, GridType> gridTypes;

        /// <summary>
        /// Keyed by tileset name.
        /// </summary>
        private Dictionary<string, TilemapType> tilemapTypes;

        /// <summary>
        /// Entity classes already found, keyed by element name.
        /// </summary>
        private Dictionary<string, Type> entityClasses;

        public OgmoLoader()
        {
            gridTypes = new Dictionary<string, GridType>(StringComparer.Ordinal);
            tilemapTypes = new Dictionary<string, TilemapType>(StringComparer.Ordinal);
            entityClasses = new Dictionary<string, Type>(StringComparer.Ordinal);
        }

        /// <summary>
        /// Makes the layer of this name load as a grid: an entity of the given type with a Grid
        /// whose cells are set where the layer has a '1'. Registering a layer again replaces it.
        /// </summary>
        /// <param name="layer">The layer's element name</param>
        /// <param name="entityType">The Type given to the entity built from the layer</param>
        /// <param name="cellWidth">The width of one cell, in pixels</param>
        /// <param name="cellHeight">The height of one cell, in pixels</param>
        public void RegisterGridType(string layer, string entityType, int cellWidth, int cellHeight)
        {
            if (layer == null)
                throw new ArgumentNullException("layer");
            if (cellWidth <= 0 || cellHeight <= 0)
                throw new ArgumentOutOfRangeException("cellWidth", "Cells must be at least one pixel wide and high.");

            gridTypes[layer] = new GridType
            {
                EntityType = entityType,
                CellWidth = cellWidth,
                CellHeight = cellHeight
            };
        }

        /// <summary>
        /// Makes every layer whose tileset attribute names this tileset load as a Tilemap drawn
        /// from the texture. Registering a tileset again replaces it.
        /// </summary>
        /// <param name="tileset">The tileset name, as the layer's tileset attribute gives it</param>
        /// <param name="tileWidth">The width of one tile, in pixels</param>
        /// <param name="tileHeight">The height of one tile, in pixels</param>
        /// <param name="texture">The sheet the tiles are cut from</param>
        public void RegisterTilemapType(string tileset, int tileWidth, int tileHeight, Indigo.Content.Texture texture)
        {
            if (tileset == null)
                throw new ArgumentNullException("tileset");
            if (tileWidth <= 0 || tileHeight <= 0)
                throw new ArgumentOutOfRangeException("tileWidth", "Tiles must be at least one pixel wide and high.");

            tilemapTypes[tileset] = new TilemapType
            {
                TileWidth = tileWidth,
                TileHeight = tileHeight,
                Texture = texture
            };
        }

        /// <summary>
        /// Builds the level's entities, in document order: layer by layer, and within an entity
        /// layer element by element. The entities are returned, not added to any world.
        /// </summary>
        /// <param name="level">The level document</param>
        /// <returns>One entity per grid or tile layer and one per entity element</returns>
        public Entity[] BuildLevelAsArray(XmlDocument level)
        {
            if (level == null)
                throw new ArgumentNullException("level");

            XmlElement root = level.DocumentElement;
            if (root == null)
                throw new InvalidOperationException("The level document has no root element.");

            int width = ParseInt(RequireAttribute(root, "width"), "width");
            int height = ParseInt(RequireAttribute(root, "height"), "height");

            List<Entity> entities = new List<Entity>();
            foreach (XmlNode node in root.ChildNodes)
            {
                XmlElement layer = node as XmlElement;
                if (layer == null)
                    continue;

                GridType gridType;
                TilemapType tilemapType;
                if (gridTypes.TryGetValue(layer.Name, out gridType))
                {
                    entities.Add(BuildGrid(layer, gridType, width, height));
                }
                else if (layer.HasAttribute("tileset") && tilemapTypes.TryGetValue(layer.GetAttribute("tileset"), out tilemapType))
                {
                    entities.Add(BuildTilemap(layer, tilemapType, width, height));
                }
                else
                {
                    foreach (XmlNode child in layer.ChildNodes)
                    {
                        XmlElement element = child as XmlElement;
                        if (element != null)
                            entities.Add(BuildEntity(element));
                    }
                }
            }

            return entities.ToArray();
        }

        /// <summary>
        /// Builds a grid layer: a '1' at a row's n-th character sets the cell in column n. Rows or
        /// columns past the level's size are ignored.
        /// </summary>
        private Entity BuildGrid(XmlElement layer, GridType gridType, int width, int height)
        {
            Indigo.Masks.Grid grid = new Indigo.Masks.Grid(width, height, gridType.CellWidth, gridType.CellHeight);
            int columns = width / gridType.CellWidth;
            int rows = height / gridType.CellHeight;

            string[] lines = ReadRows(layer.InnerText);
            for (int row = 0; row < lines.Length && row < rows; ++row)
            {
                string line = lines[row];
                for (int column = 0; column < line.Length && column < columns; ++column)
                {
                    if (line[column] == '1')
                        grid.SetTile(column, row, true);
                }
            }

            Entity entity = new Entity();
            entity.Name = layer.Name;
            entity.Type = gridType.EntityType;
            entity.Width = width;
            entity.Height = height;
            entity.AddComponent(grid);
            return entity;
        }

        /// <summary>
        /// Builds a tile layer: the n-th index of a row goes to column n; negative indices leave
        /// the tile empty. Rows or columns past the level's size are ignored.
        /// </summary>
        private Entity BuildTilemap(XmlElement layer, TilemapType tilemapType, int width, int height)
        {
            Indigo.Graphics.Tilemap tilemap = new Indigo.Graphics.Tilemap(tilemapType.Texture, width, height, tilemapType.TileWidth, tilemapType.TileHeight);
            int columns = width / tilemapType.TileWidth;
            int rows = height / tilemapType.TileHeight;

            string[] lines = ReadRows(layer.InnerText);
            for (int row = 0; row < lines.Length && row < rows; ++row)
            {
                string[] cells = lines[row].Split(',');
                for (int column = 0; column < cells.Length && column < columns; ++column)
                {
                    string cell = cells[column].Trim();
                    if (cell.Length == 0)
                        continue;

                    int index = ParseInt(cell, layer.Name);
                    if (index >= 0)
                        tilemap.SetTile(column, row, index);
                }
            }

            Entity entity = new Entity();
            entity.Name = layer.Name;
            entity.Width = width;
            entity.Height = height;
            entity.AddComponent(tilemap);
            return entity;
        }

        /// <summary>
        /// Builds one entity element: the Entity class named like the element, made through its
        /// [OgmoConstructor] constructor with the named attributes; then x and y set X and Y, and
        /// every other attribute naming a public writable field or property sets it (a constructor
        /// attribute too, so Name sets Entity.Name). Attributes naming no member are ignored.
        /// </summary>
        private Entity BuildEntity(XmlElement element)
        {
            Type type = FindEntityClass(element.Name);
            ConstructorInfo constructor = FindOgmoConstructor(type);
            OgmoConstructorAttribute marker = constructor.GetCustomAttribute<OgmoConstructorAttribute>();
            ParameterInfo[] parameters = constructor.GetParameters();

            if (marker.Names.Length != parameters.Length)
            {
                throw new InvalidOperationException(string.Format(
                    "The [OgmoConstructor] of {0} names {1} attributes for {2} parameters.",
                    type.FullName, marker.Names.Length, parameters.Length));
            }

            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; ++i)
            {
                string name = marker.Names[i];
                if (!element.HasAttribute(name))
                {
                    throw new InvalidOperationException(string.Format(
                        "The {0} element has no attribute \"{1}\", which its constructor needs.", element.Name, name));
                }
                arguments[i] = ConvertValue(element.GetAttribute(name), parameters[i].ParameterType);
            }

            Entity entity = (Entity)constructor.Invoke(arguments);

            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Name == "x")
                    entity.X = (float)ConvertValue(attribute.Value, typeof(float));
                else if (attribute.Name == "y")
                    entity.Y = (float)ConvertValue(attribute.Value, typeof(float));
                else
                    SetMember(entity, attribute.Name, attribute.Value);
            }

            return entity;
        }

        /// <summary>
        /// Finds the class deriving from Entity with this name among the loaded assemblies.
        /// </summary>
        private Type FindEntityClass(string name)
        {
            Type found;
            if (entityClasses.TryGetValue(name, out found))
                return found;

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type type in GetLoadableTypes(assembly))
                {
                    if (type == null || type.Name != name || !type.IsClass || type.IsAbstract || !type.IsSubclassOf(typeof(Entity)))
                        continue;

                    if (found != null && found != type)
                    {
                        throw new InvalidOperationException(string.Format(
                            "Two Entity classes are named {0}: {1} and {2}.", name, found.FullName, type.FullName));
                    }
                    found = type;
                }
            }

            if (found == null)
                throw new InvalidOperationException(string.Format("No Entity class is named {0}.", name));

            entityClasses[name] = found;
            return found;
        }

        /// <summary>
        /// The types of an assembly, leaving out those that cannot be loaded.
        /// </summary>
        private static Type[] GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types;
            }
        }

        /// <summary>
        /// The public constructor of the class that carries [OgmoConstructor].
        /// </summary>
        private static ConstructorInfo FindOgmoConstructor(Type type)
        {
            foreach (ConstructorInfo constructor in type.GetConstructors(BindingFlags.Public | BindingFlags.Instance))
            {
                if (constructor.GetCustomAttribute<OgmoConstructorAttribute>() != null)
                    return constructor;
            }

            throw new InvalidOperationException(string.Format(
                "{0} has no public constructor marked [OgmoConstructor].", type.FullName));
        }

        /// <summary>
        /// Sets the public instance field or writable property of this name, declared on the
        /// entity's class or a base class; the most derived declaration wins. Does nothing when
        /// there is none.
        /// </summary>
        private static void SetMember(Entity entity, string name, string value)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

            for (Type type = entity.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, flags);
                if (field != null && !field.IsInitOnly && !field.IsLiteral)
                {
                    field.SetValue(entity, ConvertValue(value, field.FieldType));
                    return;
                }

                PropertyInfo property = type.GetProperty(name, flags);
                if (property != null && property.GetIndexParameters().Length == 0 && property.GetSetMethod() != null)
                {
                    property.SetValue(entity, ConvertValue(value, property.PropertyType), null);
                    return;
                }
            }
        }

        /// <summary>
        /// Converts an attribute's text to the given type, culture-invariantly.
        /// </summary>
        private static object ConvertValue(string value, Type type)
        {
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static int ParseInt(string value, string what)
        {
            int result;
            if (!int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                throw new FormatException(string.Format("\"{0}\" in {1} is not a whole number.", value, what));
            return result;
        }

        private static string RequireAttribute(XmlElement element, string name)
        {
            if (!element.HasAttribute(name))
                throw new InvalidOperationException(string.Format("The {0} element has no attribute \"{1}\".", element.Name, name));
            return element.GetAttribute(name);
        }

        /// <summary>
        /// The layer text split into rows, each trimmed; blank lines (such as those around the
        /// rows) are dropped.
        /// </summary>
        private static string[] ReadRows(string text)
        {
            List<string> rows = new List<string>();
            foreach (string line in text.Split('\n'))
            {
                string row = line.Trim();
                if (row.Length > 0)
                    rows.Add(row);
            }
            return rows.ToArray();
        }
    }
}
