// Stand-in: a thin binding of the SFML C# API onto Debian's CSFML 2.5 (libcsfml-*.so.2.5), only the members this project calls.
using System;
using System.Runtime.InteropServices;

namespace SFML.Audio
{
    /// <summary>Audio samples loaded from a file.</summary>
    public class SoundBuffer : IDisposable
    {
        private IntPtr handle;

        public SoundBuffer(string filename)
        {
            handle = NativeHandle.Loaded(Native.sfSoundBuffer_createFromFile(filename), $"sound buffer from file \"{filename}\"");
        }

        public void Dispose() => NativeHandle.Release(ref handle, Native.sfSoundBuffer_destroy);
    }

    /// <summary>Music streamed from a file.</summary>
    public class Music : IDisposable
    {
        private IntPtr handle;

        public Music(string filename)
        {
            handle = NativeHandle.Loaded(Native.sfMusic_createFromFile(filename), $"music from file \"{filename}\"");
        }

        public void Dispose() => NativeHandle.Release(ref handle, Native.sfMusic_destroy);
    }

    /// <summary>The libcsfml-audio entry points used above (signatures from /usr/include/SFML/Audio).</summary>
    internal static class Native
    {
        private const string Lib = "libcsfml-audio.so.2.5";
        private const CallingConvention Cdecl = CallingConvention.Cdecl;
        private const UnmanagedType Utf8 = UnmanagedType.LPUTF8Str;

        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfSoundBuffer_createFromFile([MarshalAs(Utf8)] string filename);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfSoundBuffer_destroy(IntPtr soundBuffer);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfMusic_createFromFile([MarshalAs(Utf8)] string filename);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfMusic_destroy(IntPtr music);
    }
}
