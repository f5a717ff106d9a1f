/*
 * Sets the screen size globals and opens a window with key repeat off and input callbacks bound,
 * then runs frames until the window closes. Each frame polls window events, updates input and
 * global keys, switches to any queued world, and updates and draws that world with the console. It
 * then stores the frame's length in FP.Elapsed.
 */
using System;
using System.Diagnostics;
using Indigo.Inputs;
using VideoMode = SFML.Window.VideoMode;
using RenderWindow = SFML.Graphics.RenderWindow;

namespace Indigo
{
    /// <summary>
    /// Opens the window and runs the frame loop: events, input, the world, drawing.
    /// </summary>
    public class Engine
    {
        internal RenderWindow Window;
        private Stopwatch clock = Stopwatch.StartNew();

        public Engine(int width, int height, float frameRate)
        {
            FP.Width = width;
            FP.Height = height;
            FP.HalfWidth = width / 2f;
            FP.HalfHeight = height / 2f;

            Window = new RenderWindow(new VideoMode((uint)width, (uint)height), "Indigo");
            Window.SetFramerateLimit((uint)frameRate);
            Window.SetKeyRepeatEnabled(false);
            Window.Closed += (sender, e) => Quit();
            Window.GainedFocus += (sender, e) => FocusGained();
            Keyboard.BindCallbacks(Window);
            Mouse.BindCallbacks(Window);
            GamepadManager.BindCallbacks(Window);
        }

        /// <summary>
        /// Loops until the window closes.
        /// </summary>
        public void Run()
        {
            while (Window.IsOpen)
                Step();
        }

        /// <summary>
        /// One frame.
        /// </summary>
        internal void Step()
        {
            Window.DispatchEvents();
            GamepadManager.Update();
            Keyboard.Update();
            Mouse.Update();
            FP.GlobalKeys.Update();
            // A close during event dispatch or by a global key action ends the frame here, before
            // anything updates or draws to a closed window.
            if (!Window.IsOpen) return;

            // A world queued during the last frame, or by a global key this frame, takes over
            // before any entity updates.
            FP.SwitchWorld();
            var world = FP.World;
            if (world != null)
            {
                world.UpdateLists();
                world.Update();
            }

            Window.Clear(SFML.Graphics.Color.Black);
            if (world != null) world.Render();
            FP.Console.Render();
            FP.Screen.Draw(Window);
            Window.Display();

            // Read after Display, which holds the frame to the set rate, so Elapsed covers the
            // whole frame including that wait.
            FP.Elapsed = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
        }

        public virtual void FocusGained()
        {
        }

        public void Quit()
        {
            Window.Close();
        }
    }
}
