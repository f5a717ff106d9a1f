using System;
using System.Collections.Generic;
using System.Linq;
using Indigo.Core;
using Indigo.Graphics;

namespace Indigo
{
    /// <summary>
    /// Holds the entities and managers of one scene. Adding waits for UpdateLists.
    /// </summary>
    public class World
    {
        public Camera Camera = new Camera();

        internal List<Entity> Entities = new List<Entity>();
        private List<Entity> addList = new List<Entity>();
        private List<EntityManager> managers = new List<EntityManager>();

        /// <summary>
        /// Updates every entity, then its components.
        /// </summary>
        public virtual void Update()
        {
            foreach (var e in Entities)
            {
                e.Update();
                e.Components.UpdateLists();
                e.Components.Update();
            }
        }

        /// <summary>
        /// A smaller Layer draws in front.
        /// </summary>
        public virtual void Render()
        {
            foreach (var e in Entities.OrderByDescending(e => e.Layer))
                e.Render(Camera);
        }

        public T Add<T>(T entity) where T : Entity
        {
            addList.Add(entity);
            return entity;
        }

        public void AddList(IEnumerable<Entity> entities)
        {
            addList.AddRange(entities);
        }

        /// <summary>
        /// Adds an entity holding the graphic at x, y.
        /// </summary>
        public Entity AddGraphic(Graphic graphic, float x, float y)
        {
            var e = new Entity { X = x, Y = y };
            e.AddComponent(graphic);
            return Add(e);
        }

        /// <summary>
        /// The manager's Added runs at once; it hears of the entities of its type added after.
        /// </summary>
        public T AddManager<T>(T manager) where T : EntityManager
        {
            manager.World = this;
            managers.Add(manager);
            manager.Added();
            return manager;
        }

        public void BroadcastMessage(Enum message, params object[] args)
        {
            foreach (var e in Entities)
                e.OnMessage(message, args);
        }

        /// <summary>
        /// Registers the whole batch of added entities, then calls each one's Added, its
        /// components' ParentAdded and the managers' EntityAdded.
        /// </summary>
        public void UpdateLists()
        {
            while (addList.Count > 0)
            {
                var batch = addList.ToArray();
                addList.Clear();
                foreach (var e in batch)
                {
                    e.World = this;
                    Entities.Add(e);
                }
                foreach (var e in batch)
                {
                    e.Added();
                    e.Components.ParentAdded();
                    foreach (var manager in managers)
                        manager.Dispatch(e);
                }
            }
        }
    }

    public abstract class EntityManager
    {
        public World World { get; internal set; }

        public virtual void Added() { }

        internal abstract void Dispatch(Entity e);
    }

    /// <summary>
    /// Hears of each entity of type T added to its world.
    /// </summary>
    public class EntityManager<T> : EntityManager where T : Entity
    {
        public virtual void EntityAdded(T e) { }

        internal override void Dispatch(Entity e)
        {
            var t = e as T;
            if (t != null) EntityAdded(t);
        }
    }
}
