// Stand-in: a thin binding of the SFML C# API onto Debian's CSFML 2.5 (libcsfml-*.so.2.5), only the members this project calls.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SFML.Window
{
    /// <summary>Two floats, laid out as sfVector2f.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2f
    {
        public float X, Y;

        public Vector2f(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>Two unsigned ints, laid out as sfVector2u.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2u
    {
        public uint X, Y;
    }

    /// <summary>Window size and pixel depth, laid out as sfVideoMode.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VideoMode
    {
        public uint Width, Height, BitsPerPixel;

        public VideoMode(uint width, uint height, uint bpp = 32)
        {
            Width = width;
            Height = height;
            BitsPerPixel = bpp;
        }
    }

    /// <summary>Keyboard key codes.</summary>
    public static class Keyboard
    {
        /// <summary>Key codes, valued exactly as sfKeyCode.</summary>
        public enum Key
        {
            Unknown = -1,
            A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
            Num0, Num1, Num2, Num3, Num4, Num5, Num6, Num7, Num8, Num9,
            Escape, LControl, LShift, LAlt, LSystem, RControl, RShift, RAlt, RSystem, Menu,
            LBracket, RBracket, Semicolon, Comma, Period, Quote, Slash, Backslash, Tilde, Equal, Hyphen,
            Space, Enter, Backspace, Tab, PageUp, PageDown, End, Home, Insert, Delete,
            Add, Subtract, Multiply, Divide, Left, Right, Up, Down,
            Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
            F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
            Pause,
        }
    }

    /// <summary>Mouse buttons.</summary>
    public static class Mouse
    {
        /// <summary>Mouse buttons, valued exactly as sfMouseButton.</summary>
        public enum Button
        {
            Left, Right, Middle, XButton1, XButton2,
        }
    }

    /// <summary>Data of a KeyPressed / KeyReleased event.</summary>
    public class KeyEventArgs : EventArgs
    {
        public Keyboard.Key Code;
    }

    /// <summary>Data of a TextEntered event: the typed character as a string.</summary>
    public class TextEventArgs : EventArgs
    {
        public string Unicode;
    }

    /// <summary>Data of a MouseMoved event.</summary>
    public class MouseMoveEventArgs : EventArgs
    {
        public int X, Y;
    }

    /// <summary>Data of a MouseButtonPressed / MouseButtonReleased event.</summary>
    public class MouseButtonEventArgs : EventArgs
    {
        public Mouse.Button Button;
    }

    /// <summary>Data of a vertical MouseWheelScrolled event.</summary>
    public class MouseWheelScrollEventArgs : EventArgs
    {
        public float Delta;
    }

    /// <summary>Data of a JoystickConnected / JoystickDisconnected event.</summary>
    public class JoystickConnectEventArgs : EventArgs
    {
        public uint JoystickId;
    }

    /// <summary>sfEvent: a union whose members all start with the int type; read at the member offsets of Event.h.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 64)]
    internal struct NativeEvent
    {
        [FieldOffset(0)] public int Type;
        [FieldOffset(4)] public int Int4;
        [FieldOffset(8)] public int Int8;
        [FieldOffset(8)] public float Float8;
    }

    /// <summary>A window that turns CSFML's event queue into C# events; the concrete window is RenderWindow.</summary>
    public abstract class Window : IDisposable
    {
        // sfEventType values of the events raised here.
        private const int EvtClosed = 0, EvtLostFocus = 2, EvtGainedFocus = 3, EvtTextEntered = 4;
        private const int EvtKeyPressed = 5, EvtKeyReleased = 6, EvtMouseWheelScrolled = 8;
        private const int EvtMouseButtonPressed = 9, EvtMouseButtonReleased = 10, EvtMouseMoved = 11;
        private const int EvtJoystickConnected = 17, EvtJoystickDisconnected = 18;

        private IntPtr handle;

        private protected Window(IntPtr handle)
        {
            this.handle = handle != IntPtr.Zero ? handle : throw new InvalidOperationException("Failed to create the window.");
        }

        public event EventHandler Closed;
        public event EventHandler GainedFocus;
        public event EventHandler LostFocus;
        public event EventHandler<KeyEventArgs> KeyPressed;
        public event EventHandler<KeyEventArgs> KeyReleased;
        public event EventHandler<TextEventArgs> TextEntered;
        public event EventHandler<MouseMoveEventArgs> MouseMoved;
        public event EventHandler<MouseButtonEventArgs> MouseButtonPressed;
        public event EventHandler<MouseButtonEventArgs> MouseButtonReleased;
        public event EventHandler<MouseWheelScrollEventArgs> MouseWheelScrolled;
        public event EventHandler<JoystickConnectEventArgs> JoystickConnected;
        public event EventHandler<JoystickConnectEventArgs> JoystickDisconnected;

        /// <summary>The native handle; throws once disposed.</summary>
        internal IntPtr Handle => NativeHandle.Live(handle, this);

        public bool IsOpen => handle != IntPtr.Zero && NativeIsOpen();

        public void Close()
        {
            if (handle != IntPtr.Zero)
            {
                NativeClose();
            }
        }

        public void Display() => NativeDisplay();

        public void SetFramerateLimit(uint limit) => NativeSetFramerateLimit(limit);

        public void SetKeyRepeatEnabled(bool enabled) => NativeSetKeyRepeatEnabled(enabled);

        public void Dispose() => NativeHandle.Release(ref handle, _ => NativeDestroy());

        /// <summary>Polls every pending event and raises the matching C# event.</summary>
        public void DispatchEvents()
        {
            while (handle != IntPtr.Zero && NativePollEvent(out NativeEvent e))
            {
                Raise(in e);
            }
        }

        private void Raise(in NativeEvent e)
        {
            switch (e.Type)
            {
                case EvtClosed:
                    Closed?.Invoke(this, EventArgs.Empty);
                    break;
                case EvtLostFocus:
                    LostFocus?.Invoke(this, EventArgs.Empty);
                    break;
                case EvtGainedFocus:
                    GainedFocus?.Invoke(this, EventArgs.Empty);
                    break;
                case EvtTextEntered:
                    string text = Rune.IsValid(e.Int4) ? char.ConvertFromUtf32(e.Int4) : "\uFFFD";
                    TextEntered?.Invoke(this, new TextEventArgs { Unicode = text });
                    break;
                case EvtKeyPressed:
                case EvtKeyReleased:
                    var key = new KeyEventArgs { Code = (Keyboard.Key)e.Int4 };
                    (e.Type == EvtKeyPressed ? KeyPressed : KeyReleased)?.Invoke(this, key);
                    break;
                case EvtMouseWheelScrolled:
                    if (e.Int4 == 0) // sfMouseVerticalWheel
                    {
                        MouseWheelScrolled?.Invoke(this, new MouseWheelScrollEventArgs { Delta = e.Float8 });
                    }
                    break;
                case EvtMouseButtonPressed:
                case EvtMouseButtonReleased:
                    var button = new MouseButtonEventArgs { Button = (Mouse.Button)e.Int4 };
                    (e.Type == EvtMouseButtonPressed ? MouseButtonPressed : MouseButtonReleased)?.Invoke(this, button);
                    break;
                case EvtMouseMoved:
                    MouseMoved?.Invoke(this, new MouseMoveEventArgs { X = e.Int4, Y = e.Int8 });
                    break;
                case EvtJoystickConnected:
                case EvtJoystickDisconnected:
                    var joystick = new JoystickConnectEventArgs { JoystickId = (uint)e.Int4 };
                    (e.Type == EvtJoystickConnected ? JoystickConnected : JoystickDisconnected)?.Invoke(this, joystick);
                    break;
            }
        }

        private protected abstract bool NativeIsOpen();
        private protected abstract void NativeClose();
        private protected abstract void NativeDisplay();
        private protected abstract void NativeSetFramerateLimit(uint limit);
        private protected abstract void NativeSetKeyRepeatEnabled(bool enabled);
        private protected abstract bool NativePollEvent(out NativeEvent e);
        private protected abstract void NativeDestroy();
    }
}

namespace SFML
{
    /// <summary>Null checks shared by the classes that own a CSFML handle.</summary>
    internal static class NativeHandle
    {
        /// <summary>The handle a CSFML create function returned, or an IOException naming what failed to load.</summary>
        public static IntPtr Loaded(IntPtr handle, string what) =>
            handle != IntPtr.Zero ? handle : throw new IOException($"Failed to load {what}.");

        /// <summary>The handle, or an ObjectDisposedException once its owner was disposed.</summary>
        public static IntPtr Live(IntPtr handle, object owner) =>
            handle != IntPtr.Zero ? handle : throw new ObjectDisposedException(owner.GetType().Name);

        /// <summary>Destroys the handle once and zeroes it.</summary>
        public static void Release(ref IntPtr handle, Action<IntPtr> destroy)
        {
            if (handle != IntPtr.Zero)
            {
                destroy(handle);
                handle = IntPtr.Zero;
            }
        }
    }
}
