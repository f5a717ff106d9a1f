/*
 * Graphic that hosts a UI tree: the constructor creates one UIRoot, and each Update and Render
 * first runs the base Graphic step, then forwards to that root with the same position and camera.
 */
using Indigo.Core;
using Indigo.Graphics;

#pragma warning disable 109

namespace Indigo.Components.UI
{
    public class Gui : Graphic
    {
        private UIRoot root;

        public Gui()
        {
            Root = new UIRoot();
        }

        public override void Update()
        {
            base.Update();
            Root.Update();
        }

        public override void Render(float x, float y, Camera camera)
        {
            base.Render(x, y, camera);
            Root.Render(x, y, camera);
        }

        public UIRoot Root
        {
            get { return root; }
            private set { root = value; }
        }
    }
}
