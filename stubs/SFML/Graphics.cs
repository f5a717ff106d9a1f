// Stand-in: a thin binding of the SFML C# API onto Debian's CSFML 2.5 (libcsfml-*.so.2.5), only the members this project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SFML.Window;

namespace SFML.Graphics
{
    /// <summary>An RGBA colour, laid out as sfColor.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Color
    {
        public byte R, G, B, A;

        public Color(byte r, byte g, byte b, byte a = 255)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static readonly Color White = new Color(255, 255, 255);
        public static readonly Color Black = new Color(0, 0, 0);
    }

    /// <summary>How vertices are assembled, valued as sfPrimitiveType.</summary>
    public enum PrimitiveType
    {
        Points, Lines, LinesStrip, Triangles, TrianglesStrip, TrianglesFan, Quads,
    }

    /// <summary>A point with colour and texture coordinates (in pixels), laid out as sfVertex.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Vertex
    {
        public Vector2f Position;
        public Color Color;
        public Vector2f TexCoords;

        public Vertex(Vector2f position) : this(position, Color.White, new Vector2f(0, 0))
        {
        }

        public Vertex(Vector2f position, Color color) : this(position, color, new Vector2f(0, 0))
        {
        }

        public Vertex(Vector2f position, Vector2f texCoords) : this(position, Color.White, texCoords)
        {
        }

        public Vertex(Vector2f position, Color color, Vector2f texCoords)
        {
            Position = position;
            Color = color;
            TexCoords = texCoords;
        }
    }

    /// <summary>A 3x3 affine matrix, laid out as sfTransform (row-major float[9]); pure managed math.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Transform
    {
        private float m00, m01, m02;
        private float m10, m11, m12;
        private float m20, m21, m22;

        /// <summary>The identity (so that new Transform() is usable, unlike an all-zero matrix).</summary>
        public Transform() : this(1, 0, 0, 0, 1, 0, 0, 0, 1)
        {
        }

        private Transform(float a00, float a01, float a02, float a10, float a11, float a12, float a20, float a21, float a22)
        {
            m00 = a00; m01 = a01; m02 = a02;
            m10 = a10; m11 = a11; m12 = a12;
            m20 = a20; m21 = a21; m22 = a22;
        }

        public static Transform Identity => new Transform();

        public void Translate(float x, float y) => Combine(new Transform(1, 0, x, 0, 1, y, 0, 0, 1));

        public void Rotate(float degrees)
        {
            double radians = degrees * Math.PI / 180.0;
            float cos = (float)Math.Cos(radians);
            float sin = (float)Math.Sin(radians);
            Combine(new Transform(cos, -sin, 0, sin, cos, 0, 0, 0, 1));
        }

        public void Scale(float x, float y) => Combine(new Transform(x, 0, 0, 0, y, 0, 0, 0, 1));

        /// <summary>this = this * other: other applies to points first.</summary>
        public void Combine(Transform other)
        {
            Transform a = this, b = other;
            this = new Transform(
                a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20,
                a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21,
                a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22,
                a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20,
                a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21,
                a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22,
                a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20,
                a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21,
                a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22);
        }
    }

    /// <summary>Blending factors and equations, laid out as sfBlendMode.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BlendMode
    {
        // sfBlendFactor: One = 1, SrcAlpha = 6, OneMinusSrcAlpha = 7; sfBlendEquation: Add = 0.
        private readonly int colorSrcFactor, colorDstFactor, colorEquation;
        private readonly int alphaSrcFactor, alphaDstFactor, alphaEquation;

        private BlendMode(int colorSrc, int colorDst, int colorEq, int alphaSrc, int alphaDst, int alphaEq)
        {
            (colorSrcFactor, colorDstFactor, colorEquation) = (colorSrc, colorDst, colorEq);
            (alphaSrcFactor, alphaDstFactor, alphaEquation) = (alphaSrc, alphaDst, alphaEq);
        }

        /// <summary>As sfBlendAlpha: (SrcAlpha, OneMinusSrcAlpha, Add, One, OneMinusSrcAlpha, Add).</summary>
        public static readonly BlendMode Alpha = new BlendMode(6, 7, 0, 1, 7, 0);
    }

    /// <summary>How a draw is done: blending, transform, texture and shader.</summary>
    public struct RenderStates
    {
        public BlendMode BlendMode;
        public Transform Transform;
        public Texture Texture;
        public Shader Shader;

        /// <summary>Same as Default (so that new RenderStates() draws, unlike an all-zero value).</summary>
        public RenderStates() : this(BlendMode.Alpha, Transform.Identity, null, null)
        {
        }

        public RenderStates(BlendMode blendMode, Transform transform, Texture texture, Shader shader)
        {
            BlendMode = blendMode;
            Transform = transform;
            Texture = texture;
            Shader = shader;
        }

        public static RenderStates Default => new RenderStates();

        internal NativeRenderStates ToNative() => new NativeRenderStates
        {
            BlendMode = BlendMode,
            Transform = Transform,
            Texture = Texture?.Handle ?? IntPtr.Zero,
            Shader = Shader?.Handle ?? IntPtr.Zero,
        };
    }

    /// <summary>sfRenderStates.</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeRenderStates
    {
        public BlendMode BlendMode;
        public Transform Transform;
        public IntPtr Texture;
        public IntPtr Shader;
    }

    /// <summary>Something that can draw itself onto a window.</summary>
    public interface Drawable
    {
        void Draw(RenderWindow target, RenderStates states);
    }

    /// <summary>A managed list of vertices drawn with one primitive type.</summary>
    public class VertexArray : Drawable
    {
        private readonly List<Vertex> vertices;

        public VertexArray(PrimitiveType type) : this(type, 0)
        {
        }

        /// <summary>Starts empty; reserveCount is only a capacity.</summary>
        public VertexArray(PrimitiveType type, uint reserveCount)
        {
            PrimitiveType = type;
            // The list only reserves space and starts with no vertices. SFML.Net's
            // VertexArray(type, vertexCount) instead resizes to vertexCount vertices, so code that
            // indexes those vertices right after construction would fail here, and only Append
            // adds vertices.
            vertices = new List<Vertex>((int)reserveCount);
        }

        public PrimitiveType PrimitiveType { get; }

        public void Clear() => vertices.Clear();

        public void Append(Vertex vertex) => vertices.Add(vertex);

        public unsafe void Draw(RenderWindow target, RenderStates states)
        {
            if (vertices.Count == 0)
            {
                return;
            }
            NativeRenderStates native = states.ToNative();
            fixed (Vertex* pointer = CollectionsMarshal.AsSpan(vertices))
            {
                Native.sfRenderWindow_drawPrimitives(target.Handle, pointer, (nuint)vertices.Count, PrimitiveType, ref native);
            }
        }
    }

    /// <summary>An image in video memory.</summary>
    public class Texture : IDisposable
    {
        private IntPtr handle;

        public Texture(string filename)
        {
            handle = NativeHandle.Loaded(Native.sfTexture_createFromFile(filename, IntPtr.Zero), $"texture from file \"{filename}\"");
        }

        public unsafe Texture(byte[] fileData)
        {
            fixed (byte* data = fileData)
            {
                handle = NativeHandle.Loaded(Native.sfTexture_createFromMemory(data, (nuint)fileData.Length, IntPtr.Zero), "texture from memory");
            }
        }

        public unsafe Texture(uint width, uint height, byte[] rgbaPixels)
        {
            ArgumentNullException.ThrowIfNull(rgbaPixels);
            if ((ulong)rgbaPixels.Length < (ulong)width * height * 4)
            {
                throw new ArgumentException("Expected width * height * 4 bytes of RGBA pixels.", nameof(rgbaPixels));
            }
            handle = NativeHandle.Loaded(Native.sfTexture_create(width, height), $"(create) a {width}x{height} texture");
            fixed (byte* pixels = rgbaPixels)
            {
                Native.sfTexture_updateFromPixels(handle, pixels, width, height, 0, 0);
            }
        }

        internal IntPtr Handle => NativeHandle.Live(handle, this);

        public Vector2u Size => Native.sfTexture_getSize(Handle);

        public void Dispose() => NativeHandle.Release(ref handle, Native.sfTexture_destroy);
    }

    /// <summary>An image in system memory (window captures and texture copies).</summary>
    public class Image : IDisposable
    {
        private IntPtr handle;

        internal Image(IntPtr handle)
        {
            this.handle = NativeHandle.Loaded(handle, "image");
        }

        public Color GetPixel(uint x, uint y) => Native.sfImage_getPixel(NativeHandle.Live(handle, this), x, y);

        public void Dispose() => NativeHandle.Release(ref handle, Native.sfImage_destroy);
    }

    /// <summary>A font loaded from a file or from bytes (copied to unmanaged memory kept for the font's life).</summary>
    public class Font : IDisposable
    {
        private IntPtr handle;
        private IntPtr memory;

        public Font(string filename)
        {
            handle = NativeHandle.Loaded(Native.sfFont_createFromFile(filename), $"font from file \"{filename}\"");
        }

        public Font(byte[] data)
        {
            ArgumentNullException.ThrowIfNull(data);
            memory = Marshal.AllocHGlobal(Math.Max(data.Length, 1));
            Marshal.Copy(data, 0, memory, data.Length);
            handle = Native.sfFont_createFromMemory(memory, (nuint)data.Length);
            if (handle == IntPtr.Zero)
            {
                NativeHandle.Release(ref memory, Marshal.FreeHGlobal);
                // A font that fails to load from memory throws IOException here. SFML.Net throws
                // its own LoadingFailedException, so a catch written for that type will not see
                // this error.
                throw new IOException("Failed to load font from memory.");
            }
        }

        internal IntPtr Handle => NativeHandle.Live(handle, this);

        public void Dispose()
        {
            NativeHandle.Release(ref handle, Native.sfFont_destroy);
            NativeHandle.Release(ref memory, Marshal.FreeHGlobal);
        }
    }

    /// <summary>A string drawn with a font; the properties mirror what was last set.</summary>
    public class Text : Drawable, IDisposable
    {
        private IntPtr handle;
        private string displayedString = "";
        private Font font;

        public Text(string str, Font font, uint characterSize)
        {
            handle = NativeHandle.Loaded(Native.sfText_create(), "text");
            DisplayedString = str;
            Font = font;
            Native.sfText_setCharacterSize(Handle, characterSize);
        }

        private IntPtr Handle => NativeHandle.Live(handle, this);

        public unsafe string DisplayedString
        {
            get => displayedString;
            set
            {
                displayedString = value ?? "";
                fixed (uint* chars = Native.ToUtf32(displayedString))
                {
                    Native.sfText_setUnicodeString(Handle, chars);
                }
            }
        }

        /// <summary>The font; a text without one draws nothing.</summary>
        public Font Font
        {
            get => font;
            set
            {
                font = value;
                if (value != null)
                {
                    Native.sfText_setFont(Handle, value.Handle);
                }
            }
        }

        public void Draw(RenderWindow target, RenderStates states)
        {
            if (font != null)
            {
                _ = font.Handle; // throws if the font was disposed
                NativeRenderStates native = states.ToNative();
                Native.sfRenderWindow_drawText(target.Handle, Handle, ref native);
            }
        }

        public void Dispose() => NativeHandle.Release(ref handle, Native.sfText_destroy);
    }

    /// <summary>A GLSL shader loaded from files.</summary>
    public class Shader : IDisposable
    {
        private IntPtr handle;

        /// <summary>Either file name may be null.</summary>
        public Shader(string vertexShaderFilename, string fragmentShaderFilename)
        {
            IntPtr shader = Native.sfShader_createFromFile(vertexShaderFilename, null, fragmentShaderFilename);
            handle = NativeHandle.Loaded(shader, $"shader from \"{vertexShaderFilename}\" and \"{fragmentShaderFilename}\"");
        }

        internal IntPtr Handle => NativeHandle.Live(handle, this);

        public void SetCurrentTextureParameter(string name) => Native.sfShader_setCurrentTextureUniform(Handle, name);

        public void Dispose() => NativeHandle.Release(ref handle, Native.sfShader_destroy);
    }

    /// <summary>A window that can be drawn into.</summary>
    public class RenderWindow : SFML.Window.Window
    {
        private const uint DefaultStyle = 1 | 2 | 4; // sfTitlebar | sfResize | sfClose

        public RenderWindow(VideoMode mode, string title) : base(Create(mode, title))
        {
        }

        public void Clear(Color color) => Native.sfRenderWindow_clear(Handle, color);

        public void Draw(Drawable drawable, RenderStates states) => drawable.Draw(this, states);

        /// <summary>Copies the current back buffer (call before Display).</summary>
        public Image Capture() => new Image(Native.sfRenderWindow_capture(Handle));

        // The UTF-32 entry point: CSFML's const char* title goes through the C locale and loses non-ASCII.
        private static unsafe IntPtr Create(VideoMode mode, string title)
        {
            fixed (uint* utf32 = Native.ToUtf32(title))
            {
                return Native.sfRenderWindow_createUnicode(mode, utf32, DefaultStyle, IntPtr.Zero);
            }
        }

        private protected override bool NativeIsOpen() => Native.sfRenderWindow_isOpen(Handle) != 0;
        private protected override void NativeClose() => Native.sfRenderWindow_close(Handle);
        private protected override void NativeDisplay() => Native.sfRenderWindow_display(Handle);
        private protected override void NativeSetFramerateLimit(uint limit) => Native.sfRenderWindow_setFramerateLimit(Handle, limit);
        private protected override void NativeSetKeyRepeatEnabled(bool enabled) => Native.sfRenderWindow_setKeyRepeatEnabled(Handle, enabled ? 1 : 0);
        private protected override bool NativePollEvent(out NativeEvent e) => Native.sfRenderWindow_pollEvent(Handle, out e) != 0;

        private protected override void NativeDestroy() => Native.sfRenderWindow_destroy(Handle);
    }

    /// <summary>The libcsfml-graphics entry points used above (signatures from /usr/include/SFML/Graphics).</summary>
    internal static unsafe class Native
    {
        private const string Lib = "libcsfml-graphics.so.2.5";
        private const CallingConvention Cdecl = CallingConvention.Cdecl;
        private const UnmanagedType Utf8 = UnmanagedType.LPUTF8Str;

        /// <summary>A null-terminated UTF-32 copy of a string, as sfUint32* parameters take.</summary>
        public static uint[] ToUtf32(string text)
        {
            var utf32 = new List<uint>((text?.Length ?? 0) + 1);
            foreach (Rune rune in (text ?? "").EnumerateRunes())
            {
                utf32.Add((uint)rune.Value);
            }
            utf32.Add(0);
            return utf32.ToArray();
        }

        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfRenderWindow_createUnicode(VideoMode mode, uint* title, uint style, IntPtr settings);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfRenderWindow_destroy(IntPtr window);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfRenderWindow_close(IntPtr window);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern int sfRenderWindow_isOpen(IntPtr window);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern int sfRenderWindow_pollEvent(IntPtr window, out NativeEvent e);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfRenderWindow_setKeyRepeatEnabled(IntPtr window, int enabled);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfRenderWindow_setFramerateLimit(IntPtr window, uint limit);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfRenderWindow_display(IntPtr window);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfRenderWindow_clear(IntPtr window, Color color);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfRenderWindow_drawText(IntPtr window, IntPtr text, ref NativeRenderStates states);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfRenderWindow_drawPrimitives(IntPtr window, Vertex* vertices, nuint count, PrimitiveType type, ref NativeRenderStates states);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfRenderWindow_capture(IntPtr window);

        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfTexture_create(uint width, uint height);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern unsafe IntPtr sfTexture_createFromMemory(byte* data, nuint size, IntPtr area);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfTexture_createFromFile([MarshalAs(Utf8)] string filename, IntPtr area);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfTexture_destroy(IntPtr texture);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern Vector2u sfTexture_getSize(IntPtr texture);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfTexture_updateFromPixels(IntPtr texture, byte* pixels, uint width, uint height, uint x, uint y);

        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfImage_destroy(IntPtr image);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern Color sfImage_getPixel(IntPtr image, uint x, uint y);

        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfFont_createFromFile([MarshalAs(Utf8)] string filename);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfFont_createFromMemory(IntPtr data, nuint size);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfFont_destroy(IntPtr font);

        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfText_create();
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfText_destroy(IntPtr text);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfText_setUnicodeString(IntPtr text, uint* utf32);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfText_setFont(IntPtr text, IntPtr font);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfText_setCharacterSize(IntPtr text, uint size);

        [DllImport(Lib, CallingConvention = Cdecl)] public static extern IntPtr sfShader_createFromFile([MarshalAs(Utf8)] string vertex, [MarshalAs(Utf8)] string geometry, [MarshalAs(Utf8)] string fragment);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfShader_destroy(IntPtr shader);
        [DllImport(Lib, CallingConvention = Cdecl)] public static extern void sfShader_setCurrentTextureUniform(IntPtr shader, [MarshalAs(Utf8)] string name);
    }
}
