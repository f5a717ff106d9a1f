/*
 * A tile grid drawn as one batch of quads from a sheet texture, plus a subclass that swaps tiles
 * for animation frames. The tile array holds only the whole tiles that fit the pixel width and
 * height, and every tile starts empty (-1). Each Render rebuilds the vertex batch from scratch,
 * skips negative tiles and asks Shown which sheet tile to draw. This lets AnimatedTilemap change
 * what is drawn without touching the stored indices.
 */
using System.Collections.Generic;
using Indigo.Content;
using Indigo.Core;
using SFML.Window;
using PrimitiveType = SFML.Graphics.PrimitiveType;

namespace Indigo.Graphics
{
    /// <summary>
    /// A grid of tiles from a sheet; tile i is the sheet's column i mod (sheet columns), row i div
    /// (sheet columns). -1 is empty.
    /// </summary>
    public class Tilemap : Graphic
    {
        private int[,] tiles;
        private int sheetColumns;
        private SFML.Graphics.VertexArray vertices = new SFML.Graphics.VertexArray(PrimitiveType.Quads);

        public Tilemap(Texture tileset, int width, int height, int tileWidth, int tileHeight)
        {
            Width = width;
            Height = height;
            TileWidth = tileWidth;
            TileHeight = tileHeight;
            // Pixel size is divided down to whole tiles: 100 by 50 with 16x16 tiles gives 6
            // columns and 3 rows.
            tiles = new int[width / tileWidth, height / tileHeight];
            for (int column = 0; column < Columns; column++)
                for (int row = 0; row < Rows; row++)
                    tiles[column, row] = -1;
            sheetColumns = tileset.Width / tileWidth;
            Job.Texture = tileset;
            Job.Drawable = vertices;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int TileWidth { get; private set; }
        public int TileHeight { get; private set; }
        public int Columns { get { return tiles.GetLength(0); } }
        public int Rows { get { return tiles.GetLength(1); } }

        public int GetTile(int column, int row)
        {
            return tiles[column, row];
        }

        public void SetTile(int column, int row, int index)
        {
            tiles[column, row] = index;
        }

        public void CopyTo(Tilemap other)
        {
            // When the sizes differ only the overlapping region is copied, and the target's other
            // tiles are kept.
            for (int column = 0; column < Columns && column < other.Columns; column++)
                for (int row = 0; row < Rows && row < other.Rows; row++)
                    other.tiles[column, row] = tiles[column, row];
        }

        /// <summary>
        /// The sheet tile drawn for a tile index.
        /// </summary>
        protected virtual int Shown(int index)
        {
            return index;
        }

        public override void Render(float x, float y, Camera camera)
        {
            base.Render(x, y, camera);
            vertices.Clear();
            for (int column = 0; column < Columns; column++)
            {
                for (int row = 0; row < Rows; row++)
                {
                    // Any negative index counts as empty, not only -1.
                    if (tiles[column, row] < 0) continue;
                    int shown = Shown(tiles[column, row]);
                    float left = column * TileWidth, top = row * TileHeight;
                    // With 8 sheet columns and 16x16 tiles, shown tile 10 samples from (32, 16).
                    float u = shown % sheetColumns * TileWidth, v = shown / sheetColumns * TileHeight;
                    vertices.Append(new SFML.Graphics.Vertex(new Vector2f(left, top), new Vector2f(u, v)));
                    vertices.Append(new SFML.Graphics.Vertex(new Vector2f(left + TileWidth, top), new Vector2f(u + TileWidth, v)));
                    vertices.Append(new SFML.Graphics.Vertex(new Vector2f(left + TileWidth, top + TileHeight), new Vector2f(u + TileWidth, v + TileHeight)));
                    vertices.Append(new SFML.Graphics.Vertex(new Vector2f(left, top + TileHeight), new Vector2f(u, v + TileHeight)));
                }
            }
            SubmitJob(x, y, camera);
        }
    }

    /// <summary>
    /// A tilemap whose tiles holding an animation's first frame show that animation; Rate scales
    /// its speed.
    /// </summary>
    public class AnimatedTilemap : Tilemap
    {
        /// <summary>
        /// Multiplies elapsed time, so 0 freezes every animation and 2 plays them twice as fast.
        /// </summary>
        public float Rate = 1;
        private Dictionary<int, KeyValuePair<int[], float>> animations = new Dictionary<int, KeyValuePair<int[], float>>();
        private float time;

        public AnimatedTilemap(Texture tileset, int width, int height, int tileWidth, int tileHeight)
            : base(tileset, width, height, tileWidth, tileHeight)
        {
        }

        public void Animate(int[] frames, float framesPerSecond)
        {
            // Keyed by the first frame, so tiles set to that index animate; a later call with the
            // same first frame replaces the earlier animation.
            animations[frames[0]] = new KeyValuePair<int[], float>(frames, framesPerSecond);
        }

        public override void Update()
        {
            base.Update();
            // One clock serves all animations, so every tile of an animation shows the same frame
            // at once.
            time += FP.Elapsed * Rate;
        }

        protected override int Shown(int index)
        {
            KeyValuePair<int[], float> animation;
            if (!animations.TryGetValue(index, out animation)) return index;
            var frames = animation.Key;
            // Frames {5, 6, 7} at 4 frames per second and time 1.0 give entry 4 mod 3 = 1, which
            // is tile 6.
            return frames[(int)(time * animation.Value) % frames.Length];
        }
    }
}
