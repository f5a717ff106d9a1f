using System;
using System.Collections.Generic;

namespace Indigo.Components.UI
{
    /// <summary>
    /// Base of the UI events. Events are pooled per type: Create takes one from the pool and
    /// Dispose puts it back, so an event must not be kept after it is disposed.
    /// </summary>
    public class Event : IDisposable
    {
        public delegate void Handler<T>(T e) where T : Event;

        /// One pool per exact event type.
        private static Dictionary<Type, Stack<Event>> pools = new Dictionary<Type, Stack<Event>>();

        /// <summary>
        /// Set by Stop(); a stopped event goes no further up the containers.
        /// </summary>
        public bool Stopped { get; private set; }
        /// <summary>
        /// The object whose handlers are running now; it moves up as the event bubbles.
        /// </summary>
        public UIObject Current { get; internal set; }
        /// <summary>
        /// The object the event was raised at.
        /// </summary>
        public UIObject Target { get; private set; }

        /// <summary>
        /// A fresh or recycled event aimed at target. Fields of a subclass keep the values of its
        /// last use until set again.
        /// </summary>
        public static T Create<T>(UIObject target) where T : Event, new()
        {
            Stack<Event> pool;
            T e = pools.TryGetValue(typeof(T), out pool) && pool.Count > 0 ? (T)pool.Pop() : new T();
            e.Target = target;
            e.Current = target;
            e.Stopped = false;
            return e;
        }

        /// <summary>
        /// Returns the event to the pool of its type.
        /// </summary>
        public void Dispose()
        {
            Stack<Event> pool;
            if (!pools.TryGetValue(GetType(), out pool))
                pools[GetType()] = pool = new Stack<Event>();
            pool.Push(this);
        }

        public void Stop()
        {
            Stopped = true;
        }

        /// <summary>
        /// Runs the handlers of an event field; one with no handlers is null and does nothing.
        /// </summary>
        public static void RunHandlers<T>(Handler<T> handler, T e) where T : Event
        {
            if (handler != null)
                handler(e);
        }
    }
}
