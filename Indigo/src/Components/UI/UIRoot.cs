using System.Collections.Generic;
using System.Linq;
using Indigo.Inputs;
using Indigo.Components.UI.Events;

namespace Indigo.Components.UI
{
    /// <summary>
    /// Top of a UI tree and its own root. Each update it finds the objects under the mouse,
    /// raises over and out, moves keyboard focus on a press, and sends the frame's keyboard
    /// events to the focused object and mouse events to the deepest object under the mouse.
    /// </summary>
    public class UIRoot : UIObjectContainer
    {
        private EventManifest keyboardEvents = new EventManifest();
        private EventManifest mouseEvents = new EventManifest();
        /// Objects under the mouse this frame and the last one, outermost first.
        private List<UIObject> hit = new List<UIObject>(), lastHit = new List<UIObject>();
        private UIObject focus;

        public UIRoot()
        {
            _root = this;
        }

        internal override void Update()
        {
            keyboardEvents.Reset();
            mouseEvents.Reset();

            var swap = lastHit;
            lastHit = hit;
            hit = swap;
            hit.Clear();
            HitTestChildren(Mouse.ScreenX, Mouse.ScreenY, hit);
            var target = hit.Count > 0 ? hit[hit.Count - 1] : null;

            // Out for the objects the mouse left, then over for the ones it entered.
            foreach (var obj in lastHit)
            {
                if (hit.Contains(obj)) continue;
                obj.MouseState.MouseInBounds = false;
                obj.RunOnMouseOut();
            }
            foreach (var obj in hit)
            {
                if (obj.MouseState.MouseInBounds) continue;
                obj.MouseState.MouseInBounds = true;
                obj.RunOnMouseOver();
            }

            // A press gives focus to the deepest object under the mouse, or to none.
            if (target != focus && Mouse.Buttons().Any(button => button.Pressed))
            {
                if (focus != null) focus.RunOnFocusLost();
                focus = target;
                if (focus != null) focus.RunOnFocusGained();
            }

            if (focus != null)
            {
                keyboardEvents.UpdateKeyboard(focus);
                focus.DispatchEvents(keyboardEvents);
            }
            if (target != null)
            {
                mouseEvents.UpdateMouse(target);
                target.DispatchEvents(mouseEvents);
            }

            base.Update();
        }
    }
}
