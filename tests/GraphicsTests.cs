/*
 * These tests draw images, tessellated sprites, spritemaps in graphic lists, tilemaps and the
 * desire display, then compare sampled pixels, written as one colour letter each, with expected
 * strings. The colours come from Sheet, which gives every tile a solid colour set by its index.
 * Spritemaps and animated tilemaps are checked across several shots in a row, so the animation
 * advances between samples. CoroutineHost and Wave are stepped by hand, and the tests check their
 * order and their values.
 */
using System;
using System.Collections;
using System.Linq;
using Antiford_Crossing;
using Indigo;
using Indigo.Components;
using Indigo.Content;
using Indigo.Graphics;
using Xunit;
using static Tests.EngineTests;

namespace Tests;

public class GraphicsTests
{
    // cols x rows tiles n pixels wide; tile i has Px's colour i + 1 (R G Y B M C).
    static Texture Sheet(int cols, int rows, int n) => new Texture(cols * n, rows * n, (x, y) =>
    {
        // Bit 0 of i gives red, bit 1 green and bit 2 blue. Tile 0 has i = 1, which is red. Tile 2
        // has i = 3, which sets red and green and gives yellow. Tile 5 has i = 6, which sets green
        // and blue and gives cyan.
        int i = x / n + y / n * cols + 1;
        return new Color((byte)(i % 2 * 255), (byte)(i / 2 % 2 * 255), (byte)(i / 4 % 2 * 255));
    });

    [Fact]
    public void ImageDrawsWithOriginScaleAngleAndFlip()
    {
        var t = Sheet(2, 1, 10); // red | green, 20 x 10
        var disc = Image.CreateCircle(10, Color.White);
        disc.X = disc.Y = 400;
        // The flipped image covers x 600..620, with green on its left half and red on its right.
        // The rotated image is scaled around its origin (10, 5) placed at (700, 300).
        var s = Shot(With(new Image(t) { X = 600, Y = 220, FlippedX = true }, disc,
            new Image(t) { X = 700, Y = 300, OriginX = 10, OriginY = 5, ScaleX = 2, ScaleY = 2, Angle = 180 }));
        // At x 716 the turn by 180 maps back to local x -8, which is texture x 2 and reads red. At
        // x 684 it maps to texture x 18, which reads green. The disc is white at (410, 410), its
        // centre, and reads K at its corner (400, 400), which lies outside the circle.
        Assert.Equal("GRRGWK", string.Concat(Px(s, 603, 225), Px(s, 615, 225), Px(s, 716, 301), Px(s, 684, 301), Px(s, 410, 410), Px(s, 400, 400)));
    }

    [Fact]
    public void TessellatedSpriteDrawsItsTextureOverItsTiles()
    {
        // The sprite covers x 500..530, so 505 reads red, 525 reads green and 532 reads K, outside
        // the sprite.
        var s = Shot(With(new TessellatedSprite(Sheet(2, 1, 15)) { X = 500, Y = 250 })); // red | green, 30 x 15
        Assert.Equal("RGK", string.Concat(Px(s, 505, 255), Px(s, 525, 262), Px(s, 532, 255)));
    }

    [Fact]
    public void SpritemapsPlayInGraphiclistsAndDesireDisplayShowsKnownGoods()
    {
        var sprite = new Spritemap(Sheet(3, 1, 4), 4, 4) { X = 5 };
        sprite.Add("a", FP.Frames(0, 2, 1), 2);
        // Playing null or an animation name that was never added returns null. Playing a known
        // name returns a non-null value.
        Assert.Null(sprite.Play(null) ?? sprite.Play("b"));
        Assert.NotNull(sprite.Play("a"));
        var w = With(new Graphiclist(sprite) { X = 600, Y = 200 });
        string seen = "";
        // The sprite sits 5 pixels into the list at x 600, so x 606 lies 1 pixel into its first
        // frame. Only the first shot passes the world; the later shots pass null and still sample
        // the same sprite.
        for (int i = 0; i < 6; i++) seen += Px(Shot(i == 0 ? w : null), 606, 201);
        Assert.Equal("RYYGGR", seen); // 2 frames a second, a quarter second a frame

        Library.AddPath("assets");
        var e = (w = new World()).AddGraphic(new DesireDisplay(), 600, 400);
        w.UpdateLists();
        FP.World = w;
        // This counts the non-black pixels in the 32 by 32 square starting at (584, 314), reading
        // i % 32 as the column and i / 32 as the row. A good the display knows lights some of
        // them; an unknown good lights none.
        int Lit(string good)
        {
            e.OnMessage(DesireDisplay.Message.Change, good);
            var s = Shot();
            return Enumerable.Range(0, 1024).Count(i => Px(s, 584 + i % 32, 314 + i / 32) != 'K');
        }
        Assert.NotEqual(0, Lit("wine"));
        Assert.Equal(0, Lit("unknown"));
    }

    [Fact]
    public void TilemapsDrawSheetTilesCopyAndAnimate()
    {
        var sheet = Sheet(3, 2, 4);
        var map = new Tilemap(sheet, 24, 4, 4, 4);
        var copy = new Tilemap(sheet, 24, 4, 4, 4) { X = 600, Y = 260 };
        // Tiles 5 down to 0 are laid left to right. With the colour of tile i being i + 1, this
        // gives C M B Y G R in the copy.
        for (int i = 0; i < 6; i++) map.SetTile(i, 0, 5 - i);
        map.CopyTo(copy);
        var anim = new AnimatedTilemap(sheet, 8, 4, 4, 4) { X = 600, Y = 200, Rate = 2 };
        anim.Animate(FP.Frames(1, 3, 5), 2);
        anim.SetTile(0, 0, 1);
        anim.SetTile(1, 0, 3);
        var s = Shot(With(copy, anim));
        Assert.Equal("CMBYGR", string.Concat(Enumerable.Range(0, 6).Select(i => Px(s, 601 + 4 * i, 261))));
        string seen = "";
        // Each pass reads both tiles and then takes the next shot, so three shots give six
        // letters.
        for (int f = 0; f < 3; f++, s = Shot()) seen += $"{Px(s, 601, 201)}{Px(s, 605, 201)}";
        Assert.Equal("BBCBGB", seen); // 3, 5, 1 at twice 2 frames a second; 3 alone stays
    }

    [Fact]
    public void CoroutineHostStepsEachRoutineOncePerUpdate()
    {
        var h = new CoroutineHost();
        string log = "";
        IEnumerator a = null, b = null;
        IEnumerator Run(string n)
        {
            for (int i = 0; ; i++)
            {
                Assert.Same(n == "a" ? a : b, h.Current);
                log += n + i + " ";
                if (i == 2) h.Stop(b);
                if (i == 3) h.Stop(h.Current);
                h.Stop(null);
                yield return null;
            }
        }
        // Start does not run the routine yet, so the log stays empty until the first Update.
        a = h.Start(Run("a"));
        Assert.Empty(log);
        h.Update();
        b = h.Start(Run("b"));
        // Update 2 logs a1 then b0. In update 3, a2 stops b before b gets its turn. In update 4,
        // a3 stops itself. Stop(null) has no effect on either routine.
        for (int i = 0; i < 4; i++) h.Update();
        Assert.Equal("a0 a1 b0 a2 a3 ", log);
    }

    [Fact]
    public void WaveSwingsBetweenMinAndMaxAtItsFrequencyFromItsPhase()
    {
        var (a, b, u, v) = (new Wave(2, 10, 20), new Wave(2, 10, 20, .25f), new float[80], new float[80]);
        FP.Elapsed = 1 / 80f;
        // Each value is read before Update, so u[0] and v[0] are the starting values. Each update
        // advances 1/80 s, so 80 samples span one second, which is two cycles at frequency 2.
        for (int i = 0; i < 80; i++, a.Update(), b.Update()) (u[i], v[i]) = (a.Value, b.Value);
        Assert.Equal((10.0, 20.0), (Math.Round(u.Min(), 3), Math.Round(u.Max(), 3)));
        // 40 values a cycle; the quarter cycle of phase puts b 10 values ahead.
        for (int i = 0; i < 30; i++) Assert.True(Math.Abs(u[i + 40] - u[i]) + Math.Abs(u[i + 10] - v[i]) < 1e-3);
    }
}
