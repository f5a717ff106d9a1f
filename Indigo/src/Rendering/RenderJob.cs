using Indigo.Core;
using Indigo.Graphics;
using SFML.Graphics;
using Texture = Indigo.Content.Texture;

namespace Indigo.Rendering
{
    /// <summary>
    /// What a graphic hands the screen: a drawable, its texture and shader, and where and how to
    /// place it.
    /// </summary>
    public class RenderJob
    {
        public Drawable Drawable;
        public Texture Texture;
        public Shader Shader;
        /// <summary>
        /// A relative job is placed in the world through the camera; others in screen pixels.
        /// </summary>
        public bool Relative = true;
        public float Angle, OriginX, OriginY;
        public float Scale = 1, ScaleX = 1, ScaleY = 1;

        private float x, y, scrollX = 1, scrollY = 1;
        private Camera camera;

        /// <summary>
        /// Takes the position and camera that the owner renders at.
        /// </summary>
        public void DelegateRender(float x, float y, Camera camera)
        {
            this.x = x;
            this.y = y;
            this.camera = camera;
        }

        /// <summary>
        /// Takes the graphic's offset and scroll factors.
        /// </summary>
        public void SetCommonModifiers(Graphic graphic)
        {
            x += graphic.X;
            y += graphic.Y;
            scrollX = graphic.ScrollX;
            scrollY = graphic.ScrollY;
        }

        /// <summary>
        /// World point w lands at (w - camera x scroll) x camera scale + half the screen.
        /// </summary>
        internal RenderStates GetStates()
        {
            var transform = Transform.Identity;
            if (Relative && camera != null)
            {
                transform.Translate(FP.HalfWidth, FP.HalfHeight);
                transform.Scale(camera.Scale, camera.Scale);
                transform.Translate(-camera.X * scrollX, -camera.Y * scrollY);
            }
            transform.Translate(x, y);
            transform.Rotate(Angle);
            transform.Scale(ScaleX * Scale, ScaleY * Scale);
            transform.Translate(-OriginX, -OriginY);

            var states = RenderStates.Default;
            states.Transform = transform;
            if (Texture != null) states.Texture = Texture.Handle;
            if (Shader != null) states.Shader = Shader.Handle;
            return states;
        }
    }
}
