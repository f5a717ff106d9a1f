/*
 * Draws one textured quad from a clip rectangle of the texture: Width by Height pixels starting at
 * ClipX, ClipY. Angle, scale and origin are stored on Job rather than in the image. The quad is
 * rebuilt on every Render before the job is submitted. The factory methods make solid rectangles
 * and discs by generating a texture pixel by pixel.
 */
using System;
using Indigo.Content;
using Indigo.Core;
using SFML.Window;
using PrimitiveType = SFML.Graphics.PrimitiveType;

namespace Indigo.Graphics
{
    /// <summary>
    /// A texture, or a part of it, drawn with origin, scale, angle (degrees) and horizontal flip.
    /// </summary>
    public class Image : Graphic
    {
        public bool FlippedX;
        protected int ClipX, ClipY;
        /// <summary>
        /// Four vertices kept for the image's life; Render clears and refills them each time.
        /// </summary>
        private SFML.Graphics.VertexArray quad = new SFML.Graphics.VertexArray(PrimitiveType.Quads, 4);

        /// <summary>
        /// Defaults to the whole texture; Spritemap narrows Width and Height to one frame
        /// afterwards.
        /// </summary>
        public Image(Texture texture)
        {
            Width = texture.Width;
            Height = texture.Height;
            Job.Texture = texture;
            Job.Drawable = quad;
        }

        public int Width { get; protected set; }
        public int Height { get; protected set; }

        public float Angle { get { return Job.Angle; } set { Job.Angle = value; } }
        public float ScaleX { get { return Job.ScaleX; } set { Job.ScaleX = value; } }
        public float ScaleY { get { return Job.ScaleY; } set { Job.ScaleY = value; } }
        public float OriginX { get { return Job.OriginX; } set { Job.OriginX = value; } }
        public float OriginY { get { return Job.OriginY; } set { Job.OriginY = value; } }

        public static Image CreateRect(int width, int height, Color color)
        {
            return new Image(new Texture(width, height, (x, y) => color));
        }

        /// <summary>
        /// A disc of the colour on a clear square twice the radius wide.
        /// </summary>
        public static Image CreateCircle(int radius, Color color)
        {
            var clear = new Color(0, 0, 0, 0);
            // Tests each pixel's centre (x + .5, y + .5) against the centre (radius, radius); with
            // radius 2 the texture is 4x4, and pixel (0,0) lies about 2.12 from the centre, so it
            // stays clear.
            return new Image(new Texture(radius * 2, radius * 2, (x, y) =>
                FP.Distance(x + .5f, y + .5f, radius, radius) <= radius ? color : clear));
        }

        public override void Render(float x, float y, Camera camera)
        {
            base.Render(x, y, camera);
            float left = ClipX, right = ClipX + Width;
            // Flipping swaps the texture x-coordinates of the left and right vertices: with ClipX
            // 32 and Width 16, the left edge samples x 48 and the right samples 32, mirroring the
            // frame in place.
            if (FlippedX)
            {
                left = right;
                right = ClipX;
            }
            quad.Clear();
            // Positions are local, 0 to Width and 0 to Height, and texture coordinates are in
            // pixels of the clip rectangle.
            quad.Append(new SFML.Graphics.Vertex(new Vector2f(0, 0), new Vector2f(left, ClipY)));
            quad.Append(new SFML.Graphics.Vertex(new Vector2f(Width, 0), new Vector2f(right, ClipY)));
            quad.Append(new SFML.Graphics.Vertex(new Vector2f(Width, Height), new Vector2f(right, ClipY + Height)));
            quad.Append(new SFML.Graphics.Vertex(new Vector2f(0, Height), new Vector2f(left, ClipY + Height)));
            SubmitJob(x, y, camera);
        }
    }
}
