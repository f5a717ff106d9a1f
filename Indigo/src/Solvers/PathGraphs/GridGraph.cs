using System;
using Indigo.Masks;

namespace Indigo.Solvers.PathGraphs
{
    /// <summary>
    /// A graph with a node for each set cell of a Grid, linked to the set cells around it.
    /// The nodes are built once, in the constructor: later changes to the grid are not seen.
    /// </summary>
    public class GridGraph : PathGraph
    {
        /// <summary>
        ///     The node of each cell, by column and row; null for an unset cell.
        /// </summary>
        private PathNode[,] Nodes;

        private int CellWidth;
        private int CellHeight;

        /// <summary>
        ///     Instantiates a new GridGraph.
        /// </summary>
        /// <param name="grid">The grid; its set cells become nodes</param>
        /// <param name="diagonal">Whether nodes link to their set diagonal neighbours</param>
        /// <param name="diagonalCost">The cost of a diagonal link; straight links cost 1</param>
        public GridGraph(Grid grid, bool diagonal, float diagonalCost)
        {
            if (grid == null)
                throw new ArgumentNullException("grid");

            CellWidth = grid.CellWidth;
            CellHeight = grid.CellHeight;
            Nodes = new PathNode[grid.Columns, grid.Rows];

            // A node's X and Y are its column and row, not pixels.
            for (int column = 0; column < grid.Columns; ++column)
                for (int row = 0; row < grid.Rows; ++row)
                    if (grid.GetTile(column, row))
                        Nodes[column, row] = new PathNode(column, row);

            // Every node links out to each set neighbour, so each link exists both ways. Diagonals
            // are linked even past the corner of an unset cell.
            for (int column = 0; column < grid.Columns; ++column)
            {
                for (int row = 0; row < grid.Rows; ++row)
                {
                    PathNode node = Nodes[column, row];
                    if (node == null)
                        continue;

                    for (int dx = -1; dx <= 1; ++dx)
                    {
                        for (int dy = -1; dy <= 1; ++dy)
                        {
                            bool isDiagonal = dx != 0 && dy != 0;
                            if ((dx == 0 && dy == 0) || (isDiagonal && !diagonal))
                                continue;

                            PathNode neighbor = GetCell(column + dx, row + dy);
                            if (neighbor != null)
                                node.AddConnection(neighbor, isDiagonal ? diagonalCost : 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Gets the node of the cell under a position.
        /// </summary>
        /// <param name="x">The x position, in pixels</param>
        /// <param name="y">The y position, in pixels</param>
        /// <returns>The node, or null off the grid or on an unset cell.</returns>
        public override PathNode GetNode(float x, float y)
        {
            // Floor, not truncation, so -1 pixel is column -1 and off the grid rather than column 0.
            double column = Math.Floor(x / (double)CellWidth);
            double row = Math.Floor(y / (double)CellHeight);

            // Written so that NaN fails the range check too.
            if (!(column >= 0 && column < Nodes.GetLength(0) && row >= 0 && row < Nodes.GetLength(1)))
                return null;

            return Nodes[(int)column, (int)row];
        }

        /// <summary>
        ///     Gets the node at a column and row, or null off the grid.
        /// </summary>
        private PathNode GetCell(int column, int row)
        {
            if (column < 0 || column >= Nodes.GetLength(0) || row < 0 || row >= Nodes.GetLength(1))
                return null;

            return Nodes[column, row];
        }
    }
}
