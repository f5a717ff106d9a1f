using System.Collections.Generic;
using Indigo.Core;

namespace Indigo.Components.UI
{
    /// <summary>
    /// UIObject holding children positioned relative to it. Children are kept in the order added,
    /// linked through Next and Prev; the last one is drawn on top and hit first.
    /// </summary>
    public class UIObjectContainer : UIObject
    {
        private UIObject first, last;

        /// <summary>
        /// Appends child (OnAdded, then OnAddedToRoot if this container is under a root) and
        /// places its bounds inside this container.
        /// </summary>
        public T Add<T>(T child) where T : UIObject
        {
            child.Prev = last;
            child.Next = null;
            if (last != null) last.Next = child;
            else first = child;
            last = child;

            child.Parent = this;
            if (Root != null) child.SetRoot(Root);
            child.UpdateBounds(false, false);
            return child;
        }

        /// <summary>
        /// Unlinks child (OnRemovedFromRoot if it was under a root, then OnRemoved). The child
        /// keeps its own links, so a loop over the children may remove the one it stands on.
        /// </summary>
        public T Remove<T>(T child) where T : UIObject
        {
            if (child.Prev != null) child.Prev.Next = child.Next;
            else first = child.Next;
            if (child.Next != null) child.Next.Prev = child.Prev;
            else last = child.Prev;

            if (child.Root != null) child.SetRoot(null);
            child.Parent = null;
            return child;
        }

        internal override void Update()
        {
            base.Update();
            for (var child = first; child != null; child = child.Next)
                child.Update();
        }

        internal override void Render(float x, float y, Camera camera)
        {
            base.Render(x, y, camera);
            for (var child = first; child != null; child = child.Next)
                child.Render(X + x, Y + y, camera);
        }

        internal override void SetRoot(UIRoot value)
        {
            base.SetRoot(value);
            for (var child = first; child != null; child = child.Next)
                child.SetRoot(value);
        }

        /// <summary>
        /// Appends this container, then the path of the topmost child hit.
        /// </summary>
        internal override bool HitTest(float x, float y, List<UIObject> hit)
        {
            if (!base.HitTest(x, y, hit)) return false;
            HitTestChildren(x, y, hit);
            return true;
        }

        /// <summary>
        /// Appends the path of the topmost child under x, y, if any.
        /// </summary>
        internal bool HitTestChildren(float x, float y, List<UIObject> hit)
        {
            for (var child = last; child != null; child = child.Prev)
                if (child.HitTest(x, y, hit)) return true;
            return false;
        }

        internal override void UpdateBounds(bool doEvent = true, bool bubble = true)
        {
            float oldX = bounds.X, oldY = bounds.Y;
            base.UpdateBounds(doEvent, bubble);

            // A child's change bubbling up leaves this container in place; refreshing the
            // children then would add this offset a second time to that child, mid-update.
            if (bounds.X == oldX && bounds.Y == oldY) return;
            for (var child = first; child != null; child = child.Next)
                child.UpdateBounds(doEvent, false);
        }
    }
}
