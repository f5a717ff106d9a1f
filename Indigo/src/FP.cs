using System;
using System.Collections.Generic;
using Indigo.Core;
using Indigo.Inputs;
using Indigo.Rendering;

namespace Indigo
{
    /// <summary>
    /// The engine's globals and helpers.
    /// </summary>
    public static class FP
    {
        public static int Width, Height;
        public static float HalfWidth, HalfHeight;

        /// <summary>
        /// The last frame's length in seconds.
        /// </summary>
        public static float Elapsed;

        public static readonly Screen Screen = new Screen();
        public static readonly DebugConsole Console = new DebugConsole();
        public static readonly GlobalKeys GlobalKeys = new GlobalKeys();
        public static readonly Randomizer Random = new Randomizer();
        public static readonly Chooser Choose = new Chooser();

        private static World world, nextWorld;

        /// <summary>
        /// Setting queues a switch done between frames; null queues nothing.
        /// </summary>
        public static World World
        {
            get { return world; }
            set { if (value != null) nextWorld = value; }
        }

        /// <summary>
        /// The current world's camera.
        /// </summary>
        public static Camera Camera
        {
            get { return world.Camera; }
        }

        internal static void SwitchWorld()
        {
            if (nextWorld == null) return;
            world = nextWorld;
            nextWorld = null;
        }

        /// <summary>
        /// Writes the arguments, joined by spaces, to the console.
        /// </summary>
        public static void Log(params object[] args)
        {
            Console.Log(string.Join(" ", args));
        }

        public static int[] Frames(params int[] frames)
        {
            return frames;
        }

        public static float Distance(float x1, float y1, float x2, float y2)
        {
            return (float)Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }

    public class Randomizer
    {
        private Random random = new Random();

        /// <summary>
        /// In [0, 1).
        /// </summary>
        public float Float()
        {
            return (float)random.NextDouble();
        }

        public float Float(float min, float max)
        {
            return min + Float() * (max - min);
        }

        /// <summary>
        /// Max included.
        /// </summary>
        public int Int(int min, int max)
        {
            return random.Next(min, max + 1);
        }
    }

    public class Chooser
    {
        public T Option<T>(params T[] options)
        {
            return From(options);
        }

        public T From<T>(IList<T> options)
        {
            return options[FP.Random.Int(0, options.Count - 1)];
        }
    }

    /// <summary>
    /// Actions bound to input conditions, checked every frame whatever the world does.
    /// </summary>
    public class GlobalKeys
    {
        private List<Binding> bindings = new List<Binding>();

        public Binding Add(Action action)
        {
            var binding = new Binding(action);
            bindings.Add(binding);
            return binding;
        }

        internal void Update()
        {
            foreach (var binding in bindings)
                if (binding.Conditions.TrueForAll(condition => condition()))
                    binding.Action();
        }

        /// <summary>
        /// Runs its action on the frame when all its conditions hold.
        /// </summary>
        public class Binding
        {
            internal Action Action;
            internal List<Func<bool>> Conditions = new List<Func<bool>>();

            internal Binding(Action action)
            {
                Action = action;
            }

            public Binding Down(Input input)
            {
                Conditions.Add(() => input.Down);
                return this;
            }

            public Binding Pressed(Input input)
            {
                Conditions.Add(() => input.Pressed);
                return this;
            }
        }
    }
}
