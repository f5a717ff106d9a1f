using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Indigo.Components.UI;
using Indigo.Components.UI.Events;
using Indigo.Graphics;
using Indigo.Inputs;
using Xunit;
using RawButton = SFML.Window.Mouse.Button;
using RawKey = SFML.Window.Keyboard.Key;

namespace Tests
{
    public class UITests
    {
        // root > panel at (100, 50) 200 x 100 > button at (10, 5) 40 x 20, so the button covers
        // (110, 55) to (150, 75) on screen. field is beside the panel at (300, 0) 50 x 20.
        private readonly Gui gui = new Gui();
        private readonly UIObjectContainer panel;
        private readonly UIGraphic button, field;
        private readonly List<string> log = new List<string>();

        public UITests()
        {
            // Built bottom up, so the root reaches the button through the panel joining it.
            panel = new UIObjectContainer { Name = "panel", X = 100, Y = 50, Width = 200, Height = 100 };
            button = panel.Add(new UIGraphic(new Graphic()) { Name = "button", X = 10, Y = 5, Width = 40, Height = 20 });
            gui.Root.Add(panel);
            field = gui.Root.Add(new UIGraphic(new Graphic()) { Name = "field", X = 300, Width = 50, Height = 20 });
            // Two empty frames leave every button and key up, whatever an earlier test held.
            Frame(0, 0);
            Frame(0, 0);
        }

        private static T Raw<T>(Type input, string name) =>
            (T)input.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        // One engine frame: the raw state the window events would leave, the input step, then
        // the Gui's update (the mouse at x, y, the left button held or not).
        private void Frame(float x, float y, bool down = false, RawKey? key = null, string text = "")
        {
            var buttons = Raw<HashSet<RawButton>>(typeof(Mouse), "held");
            buttons.Clear();
            if (down) buttons.Add(RawButton.Left);
            typeof(Mouse).GetField("x", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, x);
            typeof(Mouse).GetField("y", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, y);
            var keys = Raw<HashSet<RawKey>>(typeof(Keyboard), "held");
            keys.Clear();
            if (key != null) keys.Add(key.Value);
            Raw<List<string>>(typeof(Keyboard), "typed").AddRange(text.Select(c => c.ToString()));
            Keyboard.Update();
            Mouse.Update();
            gui.Update();
        }

        private static (float, float, float, float) Bounds(UIObject o) =>
            (o.bounds.X, o.bounds.Y, o.bounds.Width, o.bounds.Height);

        // (a) Mouse presses bubble from the deepest object up to below the root.
        [Fact]
        public void Press_RunsOnTheObjectThenItsContainer_OncePerPress_NotOnTheRoot()
        {
            foreach (var o in new UIObject[] { gui.Root, panel, button })
                o.OnMousePressed += e => log.Add(e.Current.Name + " " + e.Target.Name + " " + e.Button.Name);
            Frame(120, 60, down: true);
            Frame(120, 60, down: true);
            Assert.Same(gui.Root, button.Root);
            Assert.Equal(new[] { "button", "panel" }.Select(n => n + " button Left"), log);
        }

        [Fact]
        public void Press_StoppedByAHandler_GoesNoFurther_AndTheRecycledEventIsNotStopped()
        {
            Event.Handler<MouseEvent> stop = e => e.Stop();
            button.OnMousePressed += stop;
            panel.OnMousePressed += e => log.Add("panel");
            Frame(120, 60, down: true);
            Assert.Empty(log);

            button.OnMousePressed -= stop;
            Frame(120, 60);
            Frame(120, 60, down: true);
            Assert.Equal(new[] { "panel" }, log);
        }

        // (b) Over and out once each as the mouse enters and leaves, outer objects first.
        [Fact]
        public void OverAndOut_RunOnceAsTheMouseEntersAndLeaves()
        {
            foreach (var o in new UIObject[] { gui.Root, panel, button })
            {
                o.OnMouseOver += e => log.Add("over " + e.Target.Name);
                o.OnMouseOut += e => log.Add("out " + e.Target.Name);
            }
            Frame(120, 60);
            Frame(121, 61);
            Assert.Equal(new[] { "over panel", "over button" }, log);
            Frame(105, 52);
            Frame(0, 0);
            Frame(120, 60);
            Assert.Equal(new[] { "over panel", "over button", "out button", "out panel", "over panel", "over button" }, log);
        }

        // (c) A press moves keyboard focus (pressing the focused object again changes nothing);
        // keys and text then go to the focused object.
        [Fact]
        public void Press_MovesFocus_AndKeysAndTextReachTheFocusedObject()
        {
            foreach (var o in new UIObject[] { panel, button, field })
            {
                var name = o.Name;
                o.OnFocusGained += e => log.Add("gained " + e.Target.Name);
                o.OnFocusLost += e => log.Add("lost " + e.Target.Name);
                o.OnKeyPressed += e => log.Add(name + " pressed " + e.Key.Name + " from " + e.Target.Name);
                o.OnKeyReleased += e => log.Add(name + " released " + e.Key.Name);
                o.OnTextEntered += e => log.Add(name + " typed " + e.Text);
            }
            Frame(120, 60, down: true);
            Frame(0, 0, key: RawKey.A, text: "hi");
            Frame(0, 0);
            Assert.Equal(new[] { "gained button", "button pressed A from button", "button typed h", "button typed i",
                "panel pressed A from button", "panel typed h", "panel typed i", "button released A", "panel released A" }, log);

            log.Clear();
            Frame(310, 10, down: true);
            Frame(310, 10, key: RawKey.B);
            Frame(310, 10);
            Frame(310, 10, down: true);
            Frame(0, 0);
            Frame(0, 0, down: true);
            Frame(0, 0, key: RawKey.C, text: "x");
            Assert.Equal(new[] { "lost button", "gained field", "field pressed B from field", "field released B", "lost field" }, log);
        }

        // (d) Moving or resizing raises OnResized once and keeps absolute bounds right.
        [Fact]
        public void MovingOrResizing_RaisesOnResizedOnce_AndUpdatesAbsoluteBounds()
        {
            button.OnResized += e => log.Add(e.Target.Name + " " + e.Width + "x" + e.Height);
            button.Width = 60;
            button.X = 20;
            Assert.Equal(new[] { "button 60x20", "button 60x20" }, log);
            Assert.Equal((120f, 55f, 60f, 20f), Bounds(button));

            panel.X = 0;
            panel.Y = 0;
            Assert.Equal((0f, 0f, 200f, 100f), Bounds(panel));
            Assert.Equal((20f, 5f, 60f, 20f), Bounds(button));

            button.OnMousePressed += e => log.Add("pressed");
            Frame(25, 8, down: true);
            Assert.Equal("pressed", log.Last());
        }
    }
}
