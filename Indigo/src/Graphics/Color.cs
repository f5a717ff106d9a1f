/*
 * An RGBA colour of four bytes, opaque unless an alpha is given, with a few named constants.
 */
namespace Indigo.Graphics
{
    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b, byte a = 255)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static readonly Color Red = new Color(255, 0, 0);
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color Blue = new Color(0, 0, 255);
        public static readonly Color White = new Color(255, 255, 255);

        /// <summary>
        /// Copies the four channels unchanged, so each byte maps one to one onto SFML's colour.
        /// </summary>
        public static explicit operator SFML.Graphics.Color(Color color)
        {
            return new SFML.Graphics.Color(color.R, color.G, color.B, color.A);
        }
    }
}
