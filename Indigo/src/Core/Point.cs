using System;

namespace Indigo.Core
{
    /// <summary>
    /// A position or vector in pixels.
    /// </summary>
    public struct Point
    {
        public float X, Y;

        public Point(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// The same direction at the given length; a zero vector stays zero.
        /// </summary>
        public Point Normalized(float length = 1)
        {
            float current = (float)Math.Sqrt(X * X + Y * Y);
            if (current == 0) return this;
            return new Point(X / current * length, Y / current * length);
        }

        /// <summary>
        /// (cos, sin) of the angle in degrees, times the length.
        /// </summary>
        public static Point FromAngle(float degrees, float length = 1)
        {
            double radians = degrees * Math.PI / 180;
            return new Point((float)Math.Cos(radians) * length, (float)Math.Sin(radians) * length);
        }
    }

    public struct Rectangle
    {
        public float X, Y, Width, Height;

        public Rectangle(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// The left and top edges are inside, the right and bottom ones outside.
        /// </summary>
        public bool Contains(float x, float y)
        {
            return x >= X && y >= Y && x < X + Width && y < Y + Height;
        }
    }

    /// <summary>
    /// X and Y are the world point at the centre of the screen; Scale zooms about it.
    /// </summary>
    public class Camera
    {
        public float X = FP.HalfWidth;
        public float Y = FP.HalfHeight;
        public float Scale = 1;
    }
}
