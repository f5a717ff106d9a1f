/*
 * Drives one shared Engine window to test rendering, console logging, quitting, content loading
 * and input state. A frame is produced by setting FP.World and FP.Elapsed, calling Step, and
 * capturing the window. Pixels are then read by coarse colour class. Input is simulated by using
 * reflection to invoke a Window event's private backing delegate directly, so no real OS event is
 * needed.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Indigo;
using Indigo.Graphics;
using Indigo.Inputs;
using Indigo.Rendering;
using Xunit;
using K = SFML.Window.Keyboard.Key;
using W = SFML.Window;

namespace Tests;

// One window for all tests: a frame is E.Step(), read by Window.Capture(). Probes keep to
// y > 200, clear of the console.
public class EngineTests
{
    /// <summary>
    /// Every test that uses Shot draws into this one window, so FP.World is whatever the last such
    /// test set.
    /// </summary>
    internal static readonly Engine E;

    // Opens the window before With makes a world: a camera starts at FP's half screen.
    static EngineTests() => E = new Engine(1024, 480, 60);

    internal static World With(params Graphic[] gs)
    {
        // Each graphic is added at 0, 0, so its own X and Y fix where it appears.
        var w = new World();
        foreach (var g in gs) w.AddGraphic(g, 0, 0);
        return w;
    }

    // A quarter second frame of the world, or else the current one.
    internal static SFML.Graphics.Image Shot(World w = null)
    {
        if (w != null) FP.World = w;
        // Elapsed is set before Step, so every frame advances by the same quarter second.
        FP.Elapsed = .25f;
        E.Step();
        return E.Window.Capture();
    }

    // A pixel as K(black) R G Y B M C W.
    internal static char Px(SFML.Graphics.Image s, int x, int y)
    {
        var c = s.GetPixel((uint)x, (uint)y);
        // Each channel counts as lit at 128 or above, giving red 1, green 2 and blue 4. Pure blue
        // (0, 0, 255) gives index 4, which is 'B'.
        return "KRGYBMCW"[c.R / 128 + c.G / 128 * 2 + c.B / 128 * 4];
    }

    static Image Rect(Color c, float x, float y)
    {
        // A 4 by 4 rectangle spans 8 pixels at camera scale 2.
        var i = Image.CreateRect(4, 4, c);
        (i.X, i.Y) = (x, y);
        return i;
    }

    // Raises a window event as the event pump does.
    static void Raise(W.Window w, string name, EventArgs a) =>
        ((Delegate)typeof(W.Window).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(w))?.DynamicInvoke(w, a);

    /// <summary>
    /// "Key" plus "Pressed" or "Released" names Window's private event field. Raise reads that
    /// field and does nothing when it has no subscribers.
    /// </summary>
    static void Key(W.Window w, string ev, K k) => Raise(w, "Key" + ev, new W.KeyEventArgs { Code = k });

    [Fact]
    public void FrameDrawsTheCurrentWorldThroughCameraAndShaders()
    {
        var f = Directory.CreateTempSubdirectory().FullName + "/g.frag";
        // The shader paints green wherever the texture has alpha, so the red shaded rectangle must
        // read 'G'.
        File.WriteAllText(f, "uniform sampler2D texture; void main() { gl_FragColor = vec4(0, 1, 0, texture2D(texture, gl_TexCoord[0].xy).a); }");
        var (screen, shaded) = (Rect(Color.Blue, 900, 250), Rect(Color.Red, 600, 300));
        (screen.Relative, shaded.Relative, shaded.Shader) = (false, false, new Shader(f));
        var w = With(Rect(Color.Red, 300, 150), screen, shaded);
        (w.Camera.X, w.Camera.Y, w.Camera.Scale) = (200, 100, 2);
        // Red lands at (300 - 200) x 2 + 512 = 712, (150 - 100) x 2 + 240 = 340, 8 pixels wide.
        var s = Shot(w);
        // The red rectangle covers 712 to 719 and 340 to 347. So 713, 341 and 718, 346 are red,
        // and 721, 349 just outside is black.
        Assert.Equal("RRKBG", $"{Px(s, 713, 341)}{Px(s, 718, 346)}{Px(s, 721, 349)}{Px(s, 901, 251)}{Px(s, 601, 301)}");
    }

    [Fact]
    public void LogIsMirroredWhenAskedAndShownOnceEnabled()
    {
        var (old, o) = (Console.Out, new StringWriter());
        Console.SetOut(o);
        // Mirroring is off here, so "hidden" must not reach the captured writer.
        FP.Log("hidden");
        FP.Console.MirrorToSystemOut = true;
        FP.Log("a", 1);
        FP.Console.MirrorToSystemOut = false;
        Console.SetOut(old);
        // FP.Log joins its arguments with a space, so "a" and 1 give "a 1".
        Assert.Equal("a 1" + Environment.NewLine, o.ToString());
        bool Lit()
        {
            var s = Shot(new World());
            // 1800 pixels is a 60 by 30 block at the top left, inside the console's area.
            return Enumerable.Range(0, 1800).Any(i => Px(s, i % 60, i / 60) != 'K');
        }
        // Logging alone does not draw the console; it shows only after Enable.
        Assert.False(Lit());
        FP.Console.Enable();
        Assert.True(Lit());
    }

    [Fact]
    public void AltF4AndClosingTheWindowQuit()
    {
        // A separate Engine is used because this test closes its window.
        var e = new Engine(1024, 480, 60);
        // Quit fires when Alt is down and F4 is newly pressed. Keyboard.Alt also covers RAlt.
        FP.GlobalKeys.Add(e.Quit).Down(Keyboard.Alt).Pressed(Keyboard.F4);
        string open = "";
        foreach (var (ev, k) in new[] { ("Pressed", K.F4), ("Pressed", K.RAlt), ("Released", K.F4), ("Pressed", K.F4), ("Released", K.F4), ("Released", K.RAlt) })
        {
            Key(e.Window, ev, k);
            e.Step();
            open += e.Window.IsOpen ? 1 : 0;
        }
        // F4 is pressed before Alt, then RAlt is pressed, then F4 is released. Only the second F4
        // press, in the fourth frame, quits.
        Assert.Equal("111000", open); // not while F4 is held from before Alt
        e = new Engine(1024, 480, 60);
        Raise(e.Window, "Closed", EventArgs.Empty);
        Assert.False(e.Window.IsOpen);
    }

    [Fact]
    public void ReloadRefreshesCachedTexturesInPlace()
    {
        // The caches are cleared so that r.png is loaded fresh from the new path.
        Library.Unload();
        var dir = Directory.CreateTempSubdirectory().FullName;
        var src = AppContext.BaseDirectory + "assets/images/citizens/citizen_";
        File.Copy(src + "plum.png", dir + "/r.png");
        Library.AddPath(dir);
        var t = Library.GetTexture("r.png");
        var before = Shot(With(new Image(t) { X = 500, Y = 300 })).GetPixel(516, 332);
        File.Copy(src + "teal.png", dir + "/r.png", true);
        // The Texture object stays the same across Reload; only its Handle changes.
        var (handle, seen) = (t.Handle, false);
        Action on = () => seen = t.Handle != handle; // the caches reloaded first
        Library.OnReload += on;
        Library.Reload();
        Library.OnReload -= on;
        Assert.True(seen);
        // Shot() redraws the same Image, so a changed pixel shows that the existing Texture now
        // holds the new file.
        Assert.NotEqual(before, Shot().GetPixel(516, 332));
        Library.Unload();
        // After Unload the cache no longer holds t, so a new Texture is created.
        Assert.NotSame(t, Library.GetTexture("r.png"));
        FP.World = new World(); // not to draw the unloaded texture again
    }

    [Fact]
    public void LibraryFindsAndCachesContentOnItsPaths()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(dir + "/sub/in");
        File.WriteAllText(dir + "/sub/a.xml", "<a/>");
        var wav = new BinaryWriter(File.Create(dir + "/sub/s.wav")); // 8-bit mono PCM, 800 samples
        wav.Write("RIFF"u8); wav.Write(836); wav.Write("WAVEfmt "u8); wav.Write(16); wav.Write((short)1); wav.Write((short)1);
        wav.Write(8000); wav.Write(8000); wav.Write((short)1); wav.Write((short)8); wav.Write("data"u8); wav.Write(800); wav.Write(new byte[800]);
        wav.Close();
        Library.AddPath(dir);
        Assert.True(Library.FileExists("sub/a.xml") && !Library.FileExists("sub/b.xml"));
        // Folders and file names come back as full paths, and the file names are filtered by the
        // pattern.
        Assert.Equal(new[] { dir + "/sub/in" }, Library.GetFolders("sub"));
        Assert.Equal(new[] { dir + "/sub/a.xml" }, Library.GetFilenames("sub", "*.xml"));
        // Assert.Same shows that parsed XML and sound buffers are cached per path.
        Assert.Same(Library.GetXml("sub/a.xml"), Library.GetXml("sub/a.xml"));
        Assert.Equal("<a/>", Library.GetText("sub/a.xml"));
        Assert.Same(Library.GetSoundBuffer("sub/s.wav"), Library.GetSoundBuffer("sub/s.wav"));
        Assert.NotNull(Library.GetSoundStream("sub/s.wav"));
    }

    [Fact]
    public void InputsStepOncePerFrame()
    {
        string keys = "";
        // Pressed takes priority over Released, Released over Down, and Down over Up.
        char St(Input i) => i.Pressed ? 'P' : i.Released ? 'R' : i.Down ? 'D' : 'U';
        void Frame(params (string, K)[] evs)
        {
            foreach (var (ev, k) in evs) Key(E.Window, ev, k);
            // Events only queue changes; Update applies them once per frame.
            Keyboard.Update();
            keys += $"{St(Keyboard.W)}{St(Keyboard.Alt)}";
        }
        Frame();
        Frame(("Pressed", K.W), ("Pressed", K.LAlt));
        // LAlt is released while RAlt is pressed in the same frame, so Alt stays down and reads
        // 'D'.
        Frame(("Pressed", K.RAlt), ("Released", K.LAlt));
        Frame(("Released", K.W), ("Released", K.RAlt));
        Frame();
        // Frame by frame the pairs read UU, PP, DD, RR and UU.
        Assert.Equal("UUPPDDRRUU", keys);
        Assert.Same(Keyboard.W, Keyboard.Parse("Keyboard.W"));

        var left = new W.MouseButtonEventArgs { Button = W.Mouse.Button.Left };
        void M(string ev, EventArgs a) => Raise(E.Window, "Mouse" + ev, a);
        M("Moved", new W.MouseMoveEventArgs { X = 10, Y = 20 });
        // This Update records 10, 20 as the previous position for the next delta.
        Mouse.Update();
        M("Moved", new W.MouseMoveEventArgs { X = 15, Y = 18 });
        for (int d = 1; d < 3; d++) M("WheelScrolled", new W.MouseWheelScrollEventArgs { Delta = d });
        M("ButtonPressed", left);
        Mouse.Update();
        // The move from 10, 20 to 15, 18 gives a delta of 5, -2. The two wheel events add up to 1
        // + 2 = 3.
        Assert.Equal((15f, 18f, 5f, -2f, 3f, true, true), (Mouse.ScreenX, Mouse.ScreenY, Mouse.DeltaX,
            Mouse.DeltaY, Mouse.WheelDelta, Mouse.WheelMoved, Mouse.Parse("Mouse.Left").Pressed));
        M("ButtonReleased", left);
        // With no move or scroll since the last Update, the deltas reset to zero, WheelMoved is
        // false, and Left reads Released.
        Mouse.Update();
        Assert.Equal((0f, 0f, false, true), (Mouse.DeltaX, Mouse.WheelDelta, Mouse.WheelMoved, Mouse.Parse("Mouse.Left").Released));
    }
}
