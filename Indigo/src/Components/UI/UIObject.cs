/*
 * Base UI element that keeps a local position and size, holds an absolute bounds rectangle in step
 * with them, and raises handlers on parent, root, focus, hover and input changes. Render adds the
 * element's own offset before calling OnRender, which subclasses override to draw. DispatchEvents
 * runs this element's input handlers from an EventManifest and then passes the manifest up the
 * parent chain, stopping below the root. Each event it raises is created for that call and
 * disposed once its handlers return.
 */
using System;
using System.Collections.Generic;
using Indigo.Core;
using Indigo.Graphics;
using Indigo.Components.UI.Events;

#pragma warning disable 109

namespace Indigo.Components.UI
{
    public class UIObject
    {
        /// Event called whenever the entity updates
        public event Event.Handler<Event> OnUpdate;
        /// Event called whenever the entity is added into the scene
        public event Event.Handler<Event> OnAdded;
        /// Event called whenever the entity is added into the root of the scene
        public event Event.Handler<Event> OnAddedToRoot;
        /// Event called whenever the entity is removed from the root of the scene
        public event Event.Handler<Event> OnRemovedFromRoot;
        /// Event called whenever the entity is removed from the scene
        public event Event.Handler<Event> OnRemoved;
        /// Event called whenever the entity gains focus
        public event Event.Handler<Event> OnFocusGained;
        /// Event called whenever the entity loses focus
        public event Event.Handler<Event> OnFocusLost;
        /// Event called whenever the element is resized
        public event Event.Handler<ResizeEvent> OnResized;
        /// Mouse events
        public event Event.Handler<MouseEvent> OnMouseScroll;
        public event Event.Handler<MouseEvent> OnMouseMoved;
        public event Event.Handler<MouseEvent> OnMousePressed;
        public event Event.Handler<MouseEvent> OnMouseReleased;
        public event Event.Handler<MouseEvent> OnMouseOver;
        public event Event.Handler<MouseEvent> OnMouseOut;
        public event Event.Handler<TextEvent> OnTextEntered;
        public event Event.Handler<KeyboardEvent> OnKeyPressed;
        public event Event.Handler<KeyboardEvent> OnKeyReleased;

        /// Mouse state, used internally.
        internal MouseState MouseState = new MouseState();
        /// For lists
        internal UIObject Next;
        internal UIObject Prev;

        private UIObjectContainer _parent;
        internal UIRoot _root;
        /// <summary>
        /// Local position and size, relative to the parent; setting them through the properties
        /// refreshes bounds, but writing these fields directly does not.
        /// </summary>
        internal float _x, _y, _width, _height;
        /// <summary>
        /// Absolute rectangle made of the local X and Y plus the parent's bounds origin, with this
        /// element's own width and height; HitTest checks points against it.
        /// </summary>
        internal Rectangle bounds;
        string name;

        /// <summary>
        /// Each setter of X, Y, Width and Height calls UpdateBounds with events and bubbling on, so
        /// even a plain move raises OnResized and refreshes the bounds of every ancestor.
        /// </summary>
        public float X
        {
            get { return _x; }
            set { _x = value; UpdateBounds(true, true); }
        }

        public float Y
        {
            get { return _y; }
            set { _y = value; UpdateBounds(true, true); }
        }

        public float Width
        {
            get { return _width; }
            set { _width = value; UpdateBounds(true, true); }
        }

        public float Height
        {
            get { return _height; }
            set { _height = value; UpdateBounds(true, true); }
        }

        public string Name { get { return name; } set { name = value; } }
        public UIRoot Root { get { return _root; } }

        public UIObjectContainer Parent
        {
            get { return _parent; }
            // Setting null raises OnRemoved while Parent still returns the old container, then
            // clears it; setting a container assigns it first, so OnAdded handlers already see the
            // new Parent. Bounds are not recomputed here.
            internal set 
            {
                if (value == null)
                {
                    using (var e = Event.Create<Event>(this))
                        Event.RunHandlers(OnRemoved, e);
                    _parent = null;
                }
                else
                {
                    _parent = value;
                    using (var e = Event.Create<Event>(this))
                        Event.RunHandlers(OnAdded, e);
                }
            }
        }


        internal virtual void Render(float x, float y, Camera camera)
        {
            // Adds this element's local offset to the incoming one: called with x = 10, an element
            // at X = 5 passes 15 to OnRender.
            OnRender(X + x, Y + y, camera);
        }

        protected virtual void OnRender(float x, float y, Camera camera)
        {
            //Nothing :D
        }

        internal virtual void Update()
        {
            using (var e = Event.Create<Event>(this))
                Event.RunHandlers(OnUpdate, e);
        }

        internal virtual void SetRoot(UIRoot value)
        {
            // Mirrors Parent: a new root is stored before OnAddedToRoot runs, while on removal
            // OnRemovedFromRoot runs with Root still set and the root is cleared only afterwards.
            if (value != null)
            {
                _root = value;
                using (var e = Event.Create<Event>(this))
                    Event.RunHandlers(OnAddedToRoot, e);
            }
            else
            {
                using (var e = Event.Create<Event>(this))
                    Event.RunHandlers(OnRemovedFromRoot, e);
                _root = value;
            }
        }

        /// <summary>
        /// Updates the bounds rectangle.
        /// </summary>
        internal virtual void UpdateBounds(bool doEvent = true, bool bubble = true)
        {
            // OnResized carries only Width and Height and runs before the bounds are refreshed, so
            // handlers that read bounds still see the previous rectangle.
            if (doEvent)
            {
                using (var e = Event.Create<ResizeEvent>(this))
                {
                    e.Width = Width;
                    e.Height = Height;
                    Event.RunHandlers(OnResized, e);
                }
            }

            bounds.X = X;
            bounds.Y = Y;
            bounds.Width = Width;
            bounds.Height = Height;
            // The parent is refreshed first, recursing up the chain, so its bounds are current
            // before they are added below; with bubble false, the parent's existing bounds are
            // used as they stand.
            if (bubble && Parent != null) Parent.UpdateBounds(doEvent, bubble);

            // Parent bounds are already absolute, so one addition is enough: parent bounds at (10,
            // 20) and local (5, 7) give bounds at (15, 27).
            if (Parent != null)
            {
                bounds.X += Parent.bounds.X;
                bounds.Y += Parent.bounds.Y;
            }
        }

        internal virtual bool HitTest(float x, float y, List<UIObject> hit)
        {
            if (bounds.Contains(x, y))
            {
                hit.Add(this);
                return true;
            }
            return false;
        }

        internal virtual void DispatchEvents(EventManifest manifest)
        {
            manifest.SetCurrentTarget(this);

            // Parent is read once, before any handler runs, so the manifest moves on to the
            // container that was the parent on entry, even if a handler changes it.
            var parent = Parent;

            foreach (var e in manifest.KeyboardPressed())
                Event.RunHandlers(OnKeyPressed, e);

            foreach (var e in manifest.KeyboardReleased())
                Event.RunHandlers(OnKeyReleased, e);

            foreach (var e in manifest.MousePressed())
                Event.RunHandlers(OnMousePressed, e);

            foreach (var e in manifest.MouseReleased())
                Event.RunHandlers(OnMouseReleased, e);

            foreach (var e in manifest.TextEntered())
                Event.RunHandlers(OnTextEntered, e);

            // Move and scroll are single events and may be null; once one is marked Stopped, this
            // element and all ancestors after it skip its handlers.
            if (manifest.MouseMoved != null && !manifest.MouseMoved.Stopped)
                Event.RunHandlers(OnMouseMoved, manifest.MouseMoved);

            if (manifest.MouseScroll != null && !manifest.MouseScroll.Stopped)
                Event.RunHandlers(OnMouseScroll, manifest.MouseScroll);

            // Moves up one container per call; when the parent is the root, the walk ends, so the
            // root never receives the manifest from here.
            if (parent != null && parent != Root)
                parent.DispatchEvents(manifest);
        }

        internal void RunOnFocusLost()
        {
            using (var e = Event.Create<Event>(this))
                Event.RunHandlers(OnFocusLost, e);
        }

        internal void RunOnFocusGained()
        {
            using (var e = Event.Create<Event>(this))
                Event.RunHandlers(OnFocusGained, e);
        }

        internal void RunOnMouseOver()
        {
            using (var e = Event.Create<MouseEvent>(this))
                Event.RunHandlers(OnMouseOver, e);
        }

        internal void RunOnMouseOut()
        {
            using (var e = Event.Create<MouseEvent>(this))
                Event.RunHandlers(OnMouseOut, e);
        }
    }
}
