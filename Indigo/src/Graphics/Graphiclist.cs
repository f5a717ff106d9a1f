/*
 * A composite graphic: updating it updates every child in list order, and rendering it draws each
 * visible child offset by the list's own position.
 */
using System.Collections.Generic;
using Indigo.Core;

namespace Indigo.Graphics
{
    /// <summary>
    /// Graphics updated and drawn together at the list's place.
    /// </summary>
    public class Graphiclist : Graphic
    {
        private List<Graphic> graphics;

        public Graphiclist(params Graphic[] graphics)
        {
            this.graphics = new List<Graphic>(graphics);
        }

        /// <summary>
        /// Returns the argument with its own type, so a caller can add and keep a typed reference
        /// in one expression.
        /// </summary>
        public T Add<T>(T graphic) where T : Graphic
        {
            graphics.Add(graphic);
            return graphic;
        }

        public override void Update()
        {
            base.Update();
            foreach (var graphic in graphics)
                graphic.Update();
        }

        public override void Render(float x, float y, Camera camera)
        {
            base.Render(x, y, camera);
            foreach (var graphic in graphics)
                if (graphic.Visible)
                    graphic.Render(x + X, y + Y, camera);
        }
    }
}
