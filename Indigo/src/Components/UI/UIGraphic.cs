/*
 * UI element that draws a wrapped Graphic at the element's offset position. When the graphic is an
 * Image, the element takes the image's size; for any other graphic, width and height keep their
 * default.
 */
using Indigo.Core;
using Indigo.Graphics;
using Indigo.Components.UI.Events;

#pragma warning disable 109

namespace Indigo.Components.UI
{
    public class UIGraphic : UIObject
    {
        Graphic graphic;

        public UIGraphic(Graphic graphic)
        {
            Graphic = graphic;
            var img = graphic as Image;
            if (img != null)
            {
                // The Width and Height setters each call UpdateBounds, so the bounds rectangle is
                // sized to the image before the element is placed in any container.
                Width = img.Width;
                Height = img.Height;
            }
        }   

        public Graphic Graphic
        {
            get { return graphic; }
            private set { graphic = value; }
        }

        protected override void OnRender(float x, float y, Camera camera)
        {
            base.OnRender(x, y, camera);
            Graphic.Render(x, y, camera);
        }
    }
}
