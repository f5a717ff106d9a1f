using System;
using Indigo.Core;
using Indigo.Masks;
using Indigo.Utils;

namespace Indigo
{
    /// <summary>
    /// A thing in a world: a position, a hitbox, components and message responses.
    /// </summary>
    public class Entity
    {
        public string Name;
        public string Type;
        public float X, Y;
        public int Width, Height, OriginX, OriginY;
        public int Layer;

        internal ComponentRegistry Components;
        private Responses responses = new Responses();
        // Fractions of a pixel that MoveBy has not moved yet.
        private float moveX, moveY;

        public Entity()
        {
            Components = new ComponentRegistry(this);
        }

        public World World { get; internal set; }

        public float Bottom
        {
            get { return Y - OriginY + Height; }
        }

        /// <summary>
        /// The registry's Masklist when it holds masks, else the hitbox.
        /// </summary>
        internal Mask Mask
        {
            get { return Components.SpecialMask ? Components.Masklist : Components.HITBOX; }
        }

        public virtual void Added() { }

        public virtual void Update() { }

        internal void Render(Camera camera)
        {
            Components.Render(X, Y, camera);
        }

        public T AddComponent<T>(T component) where T : Component
        {
            return Components.Add(component);
        }

        public T GetComponent<T>() where T : Component
        {
            return Components.GetComponent<T>();
        }

        public void AddResponse(Enum message, MessageHandler handler)
        {
            responses.Add(message, handler);
        }

        /// <summary>
        /// The entity's own responses run first, then each component's.
        /// </summary>
        public void OnMessage(Enum message, params object[] args)
        {
            responses.Run(message, args);
            Components.OnMessage(message, args);
        }

        public void SetHitbox(int width, int height, int originX, int originY)
        {
            Width = width;
            Height = height;
            OriginX = originX;
            OriginY = originY;
        }

        /// <summary>
        /// The first entity of the type whose mask overlaps this one's placed at x, y, else null.
        /// </summary>
        public Entity Collide(string type, float x, float y)
        {
            if (World == null) return null;
            float oldX = X, oldY = Y;
            X = x;
            Y = y;
            Entity found = null;
            foreach (var e in World.Entities)
            {
                if (e != this && e.Type == type && Mask.Collide(e.Mask))
                {
                    found = e;
                    break;
                }
            }
            X = oldX;
            Y = oldY;
            return found;
        }

        /// <summary>
        /// Moves pixel by pixel, stopping before an entity of the solid type; fractions carry over
        /// to the next call.
        /// </summary>
        public void MoveBy(float x, float y, string solidType = null)
        {
            moveX += x;
            moveY += y;
            int stepsX = (int)Math.Round(moveX), stepsY = (int)Math.Round(moveY);
            moveX -= stepsX;
            moveY -= stepsY;
            if (solidType == null)
            {
                X += stepsX;
                Y += stepsY;
                return;
            }
            int sign = Math.Sign(stepsX);
            for (; stepsX != 0 && Collide(solidType, X + sign, Y) == null; stepsX -= sign)
                X += sign;
            sign = Math.Sign(stepsY);
            for (; stepsY != 0 && Collide(solidType, X, Y + sign) == null; stepsY -= sign)
                Y += sign;
        }

        /// <summary>
        /// Moves towards the point by at most the amount.
        /// </summary>
        public void MoveTowards(float x, float y, float amount, string solidType = null)
        {
            var step = new Point(x - X, y - Y);
            if (FP.Distance(0, 0, step.X, step.Y) > amount)
                step = step.Normalized(amount);
            MoveBy(step.X, step.Y, solidType);
        }
    }
}
