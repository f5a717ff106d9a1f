/*
 * Hit-testing between entities. The base Mask treats its parent's width and height as an
 * axis-aligned box whose top-left corner is the parent's position minus its origin. Masklist and
 * Grid override Collide, and a plain Mask that meets another kind hands the test to it, so the
 * more specific mask decides each pair. A mask reads its parent at every call, so AssignTo must
 * come before Collide or RenderDebug.
 */
using System;
using System.Collections.Generic;
using Indigo.Core;
using Indigo.Graphics;

namespace Indigo.Masks
{
    /// <summary>
    /// The plain mask is its entity's hitbox: Width x Height placed at its origin.
    /// </summary>
    public class Mask : Component
    {
        public void AssignTo(Entity parent)
        {
            Parent = parent;
        }

        internal float Left { get { return Parent.X - Parent.OriginX; } }
        internal float Top { get { return Parent.Y - Parent.OriginY; } }

        /// <summary>
        /// A hitbox of no size overlaps nothing.
        /// </summary>
        public virtual bool Collide(Mask other)
        {
            // A subclass on the other side answers with its own override, testing against this
            // plain box.
            if (other.GetType() != typeof(Mask)) return other.Collide(this);
            // Strict comparisons mean boxes that only touch do not overlap: a box at x 0 of width
            // 10 does not collide with one at x 10.
            return Parent.Width > 0 && Parent.Height > 0 && other.Parent.Width > 0 && other.Parent.Height > 0 &&
                Left < other.Left + other.Parent.Width && other.Left < Left + Parent.Width &&
                Top < other.Top + other.Parent.Height && other.Top < Top + Parent.Height;
        }

        public virtual void RenderDebug(Lines lines)
        {
            float right = Left + Parent.Width, bottom = Top + Parent.Height;
            // Each consecutive pair of points is one segment, so these eight points draw the four
            // edges of the box.
            lines.Add(Left, Top, Color.Red);
            lines.Add(right, Top, Color.Red);
            lines.Add(right, Top, Color.Red);
            lines.Add(right, bottom, Color.Red);
            lines.Add(right, bottom, Color.Red);
            lines.Add(Left, bottom, Color.Red);
            lines.Add(Left, bottom, Color.Red);
            lines.Add(Left, Top, Color.Red);
        }
    }

    /// <summary>
    /// Overlaps where any of its masks does.
    /// </summary>
    public class Masklist : Mask
    {
        private List<Mask> masks = new List<Mask>();

        public int Count { get { return masks.Count; } }

        public void Add(Mask mask)
        {
            masks.Add(mask);
        }

        public void Remove(Mask mask)
        {
            masks.Remove(mask);
        }

        public override bool Collide(Mask other)
        {
            // An empty list collides with nothing.
            return masks.Exists(mask => mask.Collide(other));
        }

        public override void RenderDebug(Lines lines)
        {
            foreach (var mask in masks)
                mask.RenderDebug(lines);
        }
    }

    /// <summary>
    /// Cells set or clear, placed at its entity's origin; overlaps a hitbox where a set cell lies
    /// under it.
    /// </summary>
    public class Grid : Mask
    {
        private bool[,] cells;

        public Grid(int width, int height, int cellWidth, int cellHeight)
        {
            CellWidth = cellWidth;
            CellHeight = cellHeight;
            // Pixel size is rounded down to whole cells.
            Columns = width / cellWidth;
            Rows = height / cellHeight;
            cells = new bool[Columns, Rows];
        }

        public int Columns { get; private set; }
        public int Rows { get; private set; }
        public int CellWidth { get; private set; }
        public int CellHeight { get; private set; }

        public bool GetTile(int column, int row)
        {
            return cells[column, row];
        }

        public void SetTile(int column, int row, bool solid = true)
        {
            cells[column, row] = solid;
        }

        /// <summary>
        /// A new grid with every cell flipped.
        /// </summary>
        public Grid Invert()
        {
            // Built from the pixel size of the whole cells, so the copy has the same column and
            // row counts.
            var grid = new Grid(Columns * CellWidth, Rows * CellHeight, CellWidth, CellHeight);
            for (int column = 0; column < Columns; column++)
                for (int row = 0; row < Rows; row++)
                    grid.cells[column, row] = !cells[column, row];
            return grid;
        }

        public override bool Collide(Mask other)
        {
            // Grid against grid always reports no overlap; a Masklist or other subclass is asked
            // to test against this grid instead.
            if (other.GetType() != typeof(Mask)) return other is Grid ? false : other.Collide(this);
            if (other.Parent.Width <= 0 || other.Parent.Height <= 0) return false;
            // Converts the other box to the range of cells it covers, clamped to the grid: with
            // 16-pixel cells, a box from x 20 to 40 relative to the grid covers column 1 (floor
            // 1.25) up to but not including 3 (ceiling 2.5).
            int left = Math.Max(0, (int)Math.Floor((other.Left - Left) / CellWidth));
            int top = Math.Max(0, (int)Math.Floor((other.Top - Top) / CellHeight));
            int right = Math.Min(Columns, (int)Math.Ceiling((other.Left + other.Parent.Width - Left) / CellWidth));
            // A box lying wholly outside the grid leaves an empty range, so the loops below find
            // nothing.
            int bottom = Math.Min(Rows, (int)Math.Ceiling((other.Top + other.Parent.Height - Top) / CellHeight));
            for (int column = left; column < right; column++)
                for (int row = top; row < bottom; row++)
                    if (cells[column, row]) return true;
            return false;
        }
    }
}
