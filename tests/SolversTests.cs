/*
 * These tests check path finding on grids: links between PathNodes, a GridGraph built from a
 * Grid's set cells, and AStar searches with their paths. MakeGraph builds the graph from strings
 * of rows. Cell finds a node by a pixel inside its cell. Walk consumes a path the same way a
 * citizen does, and Cost adds up the link costs along it, which fails if consecutive nodes are not
 * linked. Some tests remove the heuristic, to force wide searches, or to make the solver find an
 * improvement to a node it has already queued.
 */
using System.Collections.Generic;
using System.Linq;
using Indigo.Masks;
using Indigo.Solvers;
using Indigo.Solvers.PathGraphs;
using Xunit;

namespace Tests
{
    public class SolversTests
    {
        // Cells are 32 x 16 pixels, so a mix-up of width and height, or of X and Y, shows.
        // In the rows '1' marks a set cell (a node), '0' an unset one.
        private static GridGraph MakeGraph(bool diagonal, float diagonalCost, params string[] rows)
        {
            // The grid is the number of columns times 32 pixels wide, and the number of rows times
            // 16 pixels high.
            var grid = new Grid(rows[0].Length * 32, rows.Length * 16, 32, 16);
            for (int row = 0; row < rows.Length; ++row)
                for (int column = 0; column < rows[row].Length; ++column)
                    grid.SetTile(column, row, rows[row][column] == '1');
            return new GridGraph(grid, diagonal, diagonalCost);
        }

        /// <summary>
        /// The point sampled lies 1 pixel inside the cell's top-left corner, so it never falls on a
        /// boundary between cells.
        /// </summary>
        private static PathNode Cell(PathGraph graph, int column, int row) =>
            graph.GetNode(column * 32 + 1, row * 16 + 1);

        // Walks a path as Citizen.WalkPath does (First, then Pop() while Remaining is not 0) and
        // returns the nodes it stands on.
        private static List<PathNode> Walk(AStar.Path path)
        {
            var walked = new List<PathNode>();
            PathNode current = path.First;
            for (; path.Remaining != 0; current = path.Pop())
                walked.Add(current);
            // Once every node has been taken, Pop returns null.
            Assert.Null(current);
            return walked;
        }

        // The cost along a path; GetCostFor throws if two steps are not linked.
        private static float Cost(AStar.Path path)
        {
            var nodes = Walk(path);
            // Each node is paired with the one after it, so a path of n nodes adds up n - 1 link
            // costs.
            return nodes.Zip(nodes.Skip(1), (a, b) => a.GetCostFor(b)).Sum();
        }

        // (a) PathNode
        [Fact]
        public void PathNode_ConnectionsAreOneWayAndRelinkingReplacesTheCost()
        {
            PathNode a = new PathNode(0, 0), b = new PathNode(1, 0);
            a.AddConnection(b, 2.5f);
            // Linking a node equal to b replaces the cost of 2.5 with 3 and does not add a second
            // neighbour.
            a.AddConnection(new PathNode(1, 0), 3f);
            Assert.Equal(new[] { b }, a.Neighbors());
            Assert.Equal(3f, a.GetCostFor(b));
            Assert.Throws<KeyNotFoundException>(() => b.GetCostFor(a));
            Assert.Throws<KeyNotFoundException>(() => a.GetCostFor(new PathNode(0, 1)));
        }

        [Fact]
        public void PathNode_EqualityIsByCoordinates()
        {
            PathNode a = new PathNode(1, 2), same = new PathNode(1, 2), swapped = new PathNode(2, 1);
            Assert.True(a == same && a.Equals(same) && a.GetHashCode() == same.GetHashCode());
            // Comparing with null takes the operator's null case, which gives not equal.
            Assert.True(a != swapped && !a.Equals(swapped) && a != null);
        }

        // (b) GridGraph
        [Fact]
        public void GridGraph_HasANodePerSetCellFoundByPixels()
        {
            var rows = new[] { "101", "011" };
            var graph = MakeGraph(false, 1, rows);
            for (int row = 0; row < 2; ++row)
                for (int column = 0; column < 3; ++column)
                    Assert.Equal(rows[row][column] == '1' ? new PathNode(column, row) : null, Cell(graph, column, row));
            Assert.Equal(new PathNode(0, 0), graph.GetNode(31.9f, 15.9f));
            Assert.Equal(new PathNode(1, 1), graph.GetNode(32, 16));
            Assert.Null(graph.GetNode(-0.5f, 0)); // floors to column -1
            // Pixel x 96 falls in column 3, past the last column. Pixel y 32 falls in row 2, past
            // the last row.
            Assert.Null(graph.GetNode(96, 0));
            Assert.Null(graph.GetNode(64, 32));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GridGraph_LinksSetNeighboursAndDiagonalsOnlyWhenAsked(bool diagonal)
        {
            var graph = MakeGraph(diagonal, 2.5f, "110", "110", "001");
            // The middle cell (1, 1) has set orthogonal neighbours at (1, 0) and (0, 1), so it has
            // 2 links. With diagonals it also links (0, 0) and (2, 2), which makes 4.
            PathNode corner = Cell(graph, 0, 0), right = Cell(graph, 1, 0), middle = Cell(graph, 1, 1);
            Assert.True(corner.GetCostFor(right) == 1 && right.GetCostFor(corner) == 1);
            Assert.Equal(diagonal ? 4 : 2, middle.ConnectionCount);
            if (diagonal)
                Assert.Equal(2.5f, middle.GetCostFor(Cell(graph, 2, 2)));
            else
                Assert.Throws<KeyNotFoundException>(() => corner.GetCostFor(middle));
        }

        // (c) AStar
        [Fact]
        public void AStar_FindsTheCheapestPathAroundAWall()
        {
            PathNode p = new PathNode(1, 5), q = new PathNode(4, 1);
            // The Manhattan distance is |1 - 4| + |5 - 1| = 7, the same in either direction.
            Assert.True(AStar.Manhattan(p, q) == 7 && AStar.Manhattan(q, p) == 7);
            // Column 2 is open only in the bottom row, so the cheapest path goes 2 down, 4 across
            // and 2 up, 8 steps at cost 1 each.
            var graph = MakeGraph(false, 1, "11011", "11011", "11111");
            AStar.Path path = new AStar(graph).GetPath(Cell(graph, 0, 0), Cell(graph, 4, 0));
            Assert.True(path.First == new PathNode(0, 0) && path.Last == new PathNode(4, 0));
            Assert.Equal(8f, Cost(path));
        }

        [Fact]
        public void AStar_PrefersACheapLongRouteAndRequeuesImprovedNodes()
        {
            // Hand-linked, no heuristic: S-C-G costs 4.5 and S-B-G 6, but S-A-B-G costs 3, found
            // only if B moves up the queue once reached through A.
            PathNode s = new PathNode(0, 0), a = new PathNode(1, 0), b = new PathNode(2, 0);
            PathNode c = new PathNode(0, 1), g = new PathNode(3, 0);
            s.AddConnection(b, 5); s.AddConnection(a, 1); s.AddConnection(c, 1.5f);
            a.AddConnection(b, 1); b.AddConnection(g, 1); c.AddConnection(g, 3);
            // The one-cell graph only supplies the solver; the nodes it searches are the
            // hand-linked ones.
            var graph = MakeGraph(false, 1, "1");
            graph.Heuristic = null;
            Assert.Equal(new[] { s, a, b, g }, Walk(new AStar(graph).GetPath(s, g)));
        }

        [Fact]
        public void AStar_RepeatedSearchesOnALargeGraphStayCheapest()
        {
            var graph = MakeGraph(true, 1.5f, Enumerable.Repeat(new string('1', 40), 40).ToArray());
            // No heuristic, for a wide search: the open queue must grow past 64 nodes, and each search
            // must leave its queue and nodes clean for the next, of either solver.
            graph.Heuristic = null;
            AStar first = new AStar(graph), second = new AStar(graph);
            // The first search goes 20 columns and 17 rows, so it takes 17 diagonal steps at 1.5
            // and 3 straight steps, 28.5 in all. The same first solver is used again for the third
            // search, after the second solver has run.
            Assert.Equal(17 * 1.5f + 3, Cost(first.GetPath(Cell(graph, 20, 20), Cell(graph, 0, 3))), 3);
            Assert.Equal(39 * 1.5f, Cost(second.GetPath(Cell(graph, 0, 0), Cell(graph, 39, 39))), 3);
            Assert.Equal(39 * 1.5f, Cost(first.GetPath(Cell(graph, 39, 0), Cell(graph, 0, 39))), 3);
        }

        [Fact]
        public void AStar_GivesAnEmptyPathForANullEndOrNoRoute()
        {
            var graph = MakeGraph(false, 1, "101");
            var solver = new AStar(graph);
            PathNode left = Cell(graph, 0, 0), right = Cell(graph, 2, 0);
            // A null start, a null end, and an end cut off by the unset middle cell all give an
            // empty path.
            foreach (var path in new[] { solver.GetPath(null, left), solver.GetPath(left, null),
                                         solver.GetPath(left, right) })
                Assert.True(path.Count == 0 && path.Remaining == 0 && path.First == null && path.Pop() == null);
        }

        [Fact]
        public void AStar_PathIsWalkedOnceThroughEveryNodeTheLastIncluded()
        {
            var graph = MakeGraph(false, 1, "1111");
            var solver = new AStar(graph);
            AStar.Path path = solver.GetPath(Cell(graph, 0, 0), Cell(graph, 3, 0));
            // Count and Remaining both include the start and the last node.
            Assert.True(path.Count == 4 && path.Remaining == 4);
            var nodes = new[] { new PathNode(0, 0), new PathNode(1, 0), new PathNode(2, 0), new PathNode(3, 0) };
            Assert.Equal(nodes, Walk(path));
            Assert.True(path.Pop() == null && path.Remaining == 0);
            // A start equal to the goal is a path of one node, walked once.
            Assert.Equal(new[] { nodes[2] }, Walk(solver.GetPath(Cell(graph, 2, 0), Cell(graph, 2, 0))));
        }
    }
}
