/*
 * Entry point that starts a 1024 by 480 engine at 60 frames per second, binds Alt+F4 to quit,
 * mirrors the console to standard output and opens on the town.
 */
using System;
using Indigo;
using Indigo.Inputs;
using Indigo.Core;
using Indigo.Graphics;

namespace Antiford_Crossing
{
    class Program : Engine
    {
        public static void Main(string[] args)
        {
            Program p = new Program();
            p.Run();
        }

        public Program()
            : base(1024, 480, 60f)
        {
            FP.GlobalKeys.Add(Quit).Down(Keyboard.Alt).Pressed(Keyboard.F4);

            FP.Console.Enable();
            FP.Console.MirrorToSystemOut = true;

            Library.AddPath("assets");

            FP.World = new TownWorld();
        }

        public override void FocusGained()
        {
            base.FocusGained();

            // Re-reads assets whenever the window regains focus, so edited files take effect
            // without restarting.
            Library.Reload();
        }
    }
}
