using System;
using Indigo.Graphics;

namespace Indigo.Content
{
    /// <summary>
    /// An image in video memory, from a file or from made pixels.
    /// </summary>
    public class Texture : IDisposable
    {
        internal SFML.Graphics.Texture Handle;

        public Texture(string filename)
        {
            Load(filename);
        }

        /// <summary>
        /// From an image file's bytes.
        /// </summary>
        public Texture(byte[] fileData)
        {
            Handle = new SFML.Graphics.Texture(fileData);
        }

        /// <summary>
        /// Each pixel's colour from its column and row.
        /// </summary>
        public Texture(int width, int height, Func<int, int, Color> pixel)
        {
            var pixels = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var color = pixel(x, y);
                    int i = (y * width + x) * 4;
                    pixels[i] = color.R;
                    pixels[i + 1] = color.G;
                    pixels[i + 2] = color.B;
                    pixels[i + 3] = color.A;
                }
            }
            Handle = new SFML.Graphics.Texture((uint)width, (uint)height, pixels);
        }

        public int Width { get { return (int)Handle.Size.X; } }
        public int Height { get { return (int)Handle.Size.Y; } }

        /// <summary>
        /// Loads the file in place of the current image.
        /// </summary>
        internal void Load(string filename)
        {
            var old = Handle;
            Handle = new SFML.Graphics.Texture(filename);
            if (old != null) old.Dispose();
        }

        public void Dispose()
        {
            Handle.Dispose();
        }
    }

    public class Font : IDisposable
    {
        internal SFML.Graphics.Font Handle;

        public Font(System.IO.Stream stream)
        {
            Handle = new SFML.Graphics.Font(EmbeddedTextureCache.ReadAll(stream));
        }

        public Font(string filename)
        {
            Handle = new SFML.Graphics.Font(filename);
        }

        public void Dispose()
        {
            Handle.Dispose();
        }
    }
}
