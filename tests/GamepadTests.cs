/*
 * These tests cover gamepad connection events, the Any, Last and None buttons of a slot, hat axes
 * feeding a Directional, and the per-frame states of a single input. The connection test relies on
 * the slot holding its gamepads weakly: it drops one gamepad, forces a collection, and then fires
 * connect and disconnect. The button test drives the slot one frame at a time through Frame, which
 * steps every button once per frame. Keyboard.W is a shared static input, so its test starts from
 * a known released state.
 */
namespace Tests {
    using System;
    using System.Collections;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using Indigo.Inputs;
    using Xunit;

    public class GamepadTests {
        // One frame as GamepadSlot.Update steps it: every button, held or not.
        static void Frame(GamepadSlot slot, params int[] held) {
            for (int i = 0; i < slot.Buttons.Length; i++)
                slot.Step(slot.Buttons[i], held.Contains(i));
        }

        /// <summary>
        /// Inlining is blocked so that no reference to the dropped gamepad stays in the calling
        /// test's frame. Without this, the collection below might not reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void DropGamepad(GamepadSlot slot, int[] heard) {
            var pad = new Gamepad(slot);
            pad.OnConnect += () => heard[0]++;
        }

        [Fact]
        public void LiveGamepadsHearConnectionsAndDroppedOnesAreForgotten() {
            var slot = new GamepadSlot(0);
            var pad = new Gamepad(slot);
            int connects = 0, disconnects = 0;
            pad.OnConnect += () => connects++;
            pad.OnDisconnect += () => disconnects++;
            var heard = new int[1];
            DropGamepad(slot, heard);
            // The collection and the wait for finalizers both run before any slot event fires, so
            // the dropped gamepad is gone before connect is sent.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            slot.OnConnected();
            slot.OnDisconnected();

            // The live gamepad hears one connect and one disconnect. The dropped gamepad's handler
            // never runs, so its counter stays 0.
            Assert.Equal((1, 1, 0), (connects, disconnects, heard[0]));
            // The slot's private gamepads list is read through reflection. A single entry left
            // means the slot has let go of the collected gamepad.
            var references = (IList)typeof(GamepadSlot).GetField("gamepads", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(slot);
            Assert.Single(references);
            // This keeps the live gamepad reachable through the forced collection and both events.
            GC.KeepAlive(pad);
        }

        [Fact]
        public void AnyFollowsTheFirstPressedButtonUntilItIsUpAndNoneIsNeverPressed() {
            var slot = new GamepadSlot(1);
            Gamepad.Button b3 = slot.Buttons[3], b5 = slot.Buttons[5], b7 = slot.Buttons[7];
            // Before any frame, the last button pressed is None.
            Assert.Same(slot.None, slot.Last);

            Frame(slot, 3);
            Assert.Same(b3, slot.Last);
            Assert.True(slot.Any.Pressed && slot.Any.Down);

            Frame(slot, 3, 5);                          // b5 pressed meanwhile: Last, but not Any
            Assert.Same(b5, slot.Last);
            Assert.False(slot.Any.Pressed);
            Assert.True(slot.Any.Down);

            Frame(slot, 5);                             // b3 released
            Assert.True(slot.Any.Released);
            Assert.False(slot.Any.Down);

            Frame(slot, 5);                             // b3 up; b5 still held is not taken up
            Assert.False(slot.Any.Down || slot.Any.Released);

            // Once Any is up again, a fresh press (b7) becomes both Last and the new Any.
            Frame(slot, 5, 7);
            Assert.Same(b7, slot.Last);
            Assert.True(slot.Any.Pressed);

            // Even with every button held, None is not among the buttons, so it stays up and is
            // never released.
            Frame(slot, Enumerable.Range(0, slot.Buttons.Length).ToArray());
            Assert.DoesNotContain(slot.None, slot.Buttons);
            Assert.True(slot.None.Up && !slot.None.Released);
        }

        [Fact]
        public void AHatsAxesGiveItsDirectionalXAndY() {
            var slot = new GamepadSlot(2);
            // Each hat has its own object, so Hat1 is not Hat0.
            var hat = slot.Hat(Gamepad.JoystickHat.Hat1);
            var directional = new Directional(hat);
            Assert.NotSame(slot.Hat(Gamepad.JoystickHat.Hat0), hat);

            // The hat's two axis values come through the Directional as floats, unchanged.
            hat.Set(-1, 1);
            Assert.Equal((-1f, 1f), (directional.X, directional.Y));
            hat.Set(1, 0);
            Assert.Equal((1f, 0f), (directional.X, directional.Y));
        }

        [Fact]
        public void AnInputStepsUpPressedDownReleasedUp() {
            // Two released updates first clear any state left in this shared key by other tests,
            // so the sequence starts from a plain up.
            var key = Keyboard.W;
            key.Update(false);
            key.Update(false);
            Assert.True(key.Up && !key.Released);
            key.Update(true);
            Assert.True(key.Pressed && key.Down);
            key.Update(true);
            Assert.True(!key.Pressed && key.Down);
            key.Update(false);
            Assert.True(key.Released && key.Up);
            key.Update(false);
            Assert.True(key.Up && !key.Released);
            key.Update(true);                           // a one-frame tap is still released
            key.Update(false);
            Assert.True(key.Released);
        }
    }
}
