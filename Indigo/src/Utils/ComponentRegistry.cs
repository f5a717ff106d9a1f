/*
 * Keeps the components of one entity, queuing each Add and Remove and applying them only when
 * UpdateLists runs, so the foreach loops in Update, Render and OnMessage never see allComponents
 * change under them. Lookups search both the committed list and the pending additions, so a
 * freshly added component is found at once. Committed graphics and masks are also kept in their
 * own lists for rendering and debug drawing, with masks mirrored into Masklist. ParentAdded and
 * ParentRemoved flush the queues before notifying components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Indigo.Core;
using Indigo.Graphics;
using Indigo.Masks;

namespace Indigo.Utils
{
    internal class ComponentRegistry
    {
        /// <summary>
        /// Maps each exact runtime type to its committed components; AddSpecialized and
        /// RemoveSpecialized keep it in step with allComponents.
        /// </summary>
        Dictionary<Type, List<Component>> componentHash;

        List<Mask> masks;
        List<Graphic> graphics;

        /// <summary>
        /// allComponents holds committed components; addList and removeList are queues that only
        /// UpdateLists drains.
        /// </summary>
        List<Component> allComponents, addList, removeList;

        public readonly Mask HITBOX = new Mask();
        public Masklist Masklist;

        private Entity Parent;

        /// <summary>
        /// Within this class Masklist gains entries only when a Mask component is committed by
        /// UpdateLists.
        /// </summary>
        public bool SpecialMask
        {
            get { return Masklist.Count > 0; }
        }

        internal ComponentRegistry(Entity parent)
        {
            Parent = parent;

            componentHash = new Dictionary<Type, List<Component>>();
            graphics = new List<Graphic>();
            masks = new List<Mask>();

            allComponents = new List<Component>();
            addList = new List<Component>();
            removeList = new List<Component>();

            Masklist = new Masklist();
            Masklist.AssignTo(parent);

            HITBOX.AssignTo(parent);
        }

        public TComponent Add<TComponent>(TComponent component) where TComponent : Component
        {
            if (component == null) throw new ArgumentNullException("component");
            // Parent is set now, at queue time, so Remove accepts the component even before
            // UpdateLists commits it.
            if (component.Parent != null) throw new Exception("Component does not belong to this entity.");
            component.Parent = this.Parent;
            if (!addList.Contains(component)) addList.Add(component);
            return component;
        }

        public TComponent Remove<TComponent>(TComponent component) where TComponent : Component
        {
            // The component stays attached and committed until UpdateLists processes the queue.
            if (component == null) throw new Exception("component");
            if (component.Parent != this.Parent) throw new Exception("Component does not belong to this entity.");
            if (!removeList.Contains(component)) removeList.Add(component);
            return component;
        }

        public T GetComponent<T>(bool checkInheritance = false) where T : Component
        {
            return (T)GetComponent(typeof(T), checkInheritance);
        }

        /// <summary>
        /// Committed components are searched before pending ones; one queued for removal is still
        /// returned until the next UpdateLists.
        /// </summary>
        public Component GetComponent(Type componentType, bool checkInheritance = false)
        {
            return Matching<Component>(allComponents, checkInheritance, componentType).FirstOrDefault() ??
                   Matching<Component>(addList, checkInheritance, componentType).FirstOrDefault();
        }

        public T[] GetComponents<T>(bool checkInheritance = false) where T : Component
        {
            return GetComponents<T>(typeof(T), checkInheritance);
        }

        public Component[] GetComponents(Type componentType, bool checkInheritance = false)
        {
            return GetComponents<Component>(componentType, checkInheritance);
        }

        /// <summary>
        /// Matches come back with committed components first, then pending ones, each in insertion
        /// order.
        /// </summary>
        private T[] GetComponents<T>(Type componentType, bool checkInheritance) where T : Component
        {
            var list = new List<T>();
            list.AddRange(Matching<T>(allComponents, checkInheritance, componentType));
            list.AddRange(Matching<T>(addList, checkInheritance, componentType));
            return list.ToArray();
        }

        /// <summary>
        /// The runtime type must equal componentType unless checkInheritance is true; for example,
        /// asking for Graphic without it skips an instance of a Graphic subclass.
        /// </summary>
        private IEnumerable<T> Matching<T>(List<Component> from, bool checkInheritance, Type componentType = null)
            where T : class
        {
            componentType = componentType ?? typeof(T);
            for (int i = 0; i < from.Count; i++)
            {
                var comp = from[i] as T;
                if (comp == null) continue;
                var givenType = comp.GetType();
                if ((givenType == componentType) || (checkInheritance && componentType.IsAssignableFrom(givenType)))
                    yield return comp;
            }
        }

        /// <summary>
        /// Each active component has its Tweener advanced by FP.Elapsed before its own Update;
        /// inactive ones get neither.
        /// </summary>
        public void Update()
        {
            foreach (var component in allComponents)
            {
                if (component.Active)
                {
                    component.Tweener.Update(FP.Elapsed);
                    component.Update();
                }
            }
        }

        /// <summary>
        /// Only committed graphics are drawn, in the order they were committed.
        /// </summary>
        public void Render(float X, float Y, Camera Camera)
        {
            foreach (var graphic in graphics)
            {
                if (graphic.Visible)
                    graphic.Render(X, Y, Camera);
            }
        }

        public void OnMessage(Enum message, object[] arguments)
        {
            foreach (var component in allComponents)
            {
                component.OnMessage(message, arguments);
            }
        }

        /// <summary>
        /// Removals are applied before additions. Each while loop copies and clears its queue
        /// before walking it, so a Removed or Added callback that queues more work is handled in a
        /// later pass. A component added and then removed before this runs has neither Added nor
        /// Removed called.
        /// </summary>
        public void UpdateLists()
        {
            List<Component> components;
            while (removeList.Count > 0)
            {
                components = new List<Component>(removeList);
                removeList.Clear();
                foreach (var component in components)
                {
                    // One still waiting to be added is only dropped from the queue.
                    if (addList.Remove(component))
                    {
                        component.Parent = null;
                        continue;
                    }

                    // Removed is called while Parent is still set; Parent is cleared only
                    // afterwards.
                    component.Removed();
                    component.Parent = null;
                    allComponents.Remove(component);
                    RemoveSpecialized(component);
                }
            }

            while (addList.Count > 0)
            {
                components = new List<Component>(addList);
                addList.Clear();
                foreach (var component in components)
                {
                    // Added runs before the component joins allComponents and the specialized
                    // lists.
                    component.Added();
                    allComponents.Add(component);
                    AddSpecialized(component);
                }
            }
        }

        public void RenderDebug()
        {
            foreach (var component in allComponents)
                component.RenderDebug();
        }

        public void MaskRenderDebug(Lines lines)
        {
            foreach (var mask in masks)
                mask.RenderDebug(lines);
        }

        private void AddSpecialized(Component component)
        {
            if (component is Graphic)
                graphics.Add(component as Graphic);

            if (component is Mask)
            {
                var mask = component as Mask;
                masks.Add(mask);
                Masklist.Add(mask);
            }

            // The key is the exact runtime type, so each subclass gets its own entry.
            Type type = component.GetType();
            List<Component> list = null;
            if (!componentHash.TryGetValue(type, out list))
            {
                list = new List<Component>();
                componentHash.Add(type, list);
            }
            list.Add(component);
        }

        private void RemoveSpecialized(Component component)
        {
            if (component is Graphic)
                graphics.Remove(component as Graphic);

            if (component is Mask)
            {
                var mask = component as Mask;
                Masklist.Remove(mask);
                masks.Remove(mask);
            }

            List<Component> list = null;
            if (componentHash.TryGetValue(component.GetType(), out list))
                list.Remove(component);
        }

        public void ParentAdded()
        {
            // Flushing first lets components queued before the entity was added receive
            // ParentAdded as well.
            UpdateLists();
            foreach (var component in allComponents)
                component.ParentAdded();
        }

        public void ParentRemoved()
        {
            // Flushing first means components whose removal is still queued do not receive
            // ParentRemoved.
            UpdateLists();
            foreach (var component in allComponents)
                component.ParentRemoved();
        }
    }
}
