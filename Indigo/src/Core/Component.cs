/*
 * Keeps message handlers for each enum value in Responses, which each Component and Entity owns.
 * AddResponse appends a handler, and OnMessage runs every handler added for that message, in the
 * order added, passing the same arguments on.
 */
using System;
using System.Collections.Generic;

namespace Indigo.Core
{
    public delegate void MessageHandler(params object[] args);

    /// <summary>
    /// Handlers by message, shared by entities and components.
    /// </summary>
    internal class Responses
    {
        /// <summary>
        /// Enum keys are boxed, and equal values of different enum types count as different keys,
        /// so each enum type's messages stay apart.
        /// </summary>
        private Dictionary<Enum, List<MessageHandler>> handlers = new Dictionary<Enum, List<MessageHandler>>();

        public void Add(Enum message, MessageHandler handler)
        {
            List<MessageHandler> list;
            if (!handlers.TryGetValue(message, out list))
                handlers[message] = list = new List<MessageHandler>();
            // The same handler added twice runs twice.
            list.Add(handler);
        }

        public void Run(Enum message, object[] args)
        {
            List<MessageHandler> list;
            if (handlers.TryGetValue(message, out list))
                foreach (var handler in list.ToArray())
                    handler(args);
        }
    }

    /// <summary>
    /// A part of an entity, updated with it while Active.
    /// </summary>
    public class Component
    {
        public Entity Parent { get; internal set; }
        public bool Active = true;
        public Tweener Tweener { get; private set; }

        private Responses responses = new Responses();

        public Component()
        {
            Tweener = new Tweener();
        }

        public virtual void Added() { }
        public virtual void Removed() { }
        public virtual void ParentAdded() { }
        public virtual void ParentRemoved() { }
        public virtual void Update() { }
        public virtual void RenderDebug() { }

        public void AddResponse(Enum message, MessageHandler handler)
        {
            responses.Add(message, handler);
        }

        public virtual void OnMessage(Enum message, params object[] args)
        {
            responses.Run(message, args);
        }
    }
}
