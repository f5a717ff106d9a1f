/*
 * Answers citizens' path requests over the town's tile grid. The constructor inverts the grid and
 * builds an A* graph on it. It also records the pixel position of every set tile of the inverted
 * grid as a possible random destination. Both message handlers find a path from the citizen's
 * current position to a target and send it back as a SetPath message.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Indigo;
using Indigo.Core;
using Indigo.Solvers;
using Indigo.Solvers.PathGraphs;
using Indigo.Masks;

namespace Antiford_Crossing.Data
{
    public class TownPathing : Entity
    {
        public AStar Solver;
        public PathGraph Graph;
        List<Point> Valid;
        public TownPathing(Grid grid)
            : base()
        {
            grid = grid.Invert();
            Graph = new GridGraph(grid, true, 1.4f);
            Solver = new AStar(Graph);
            // Adding a random 4 to 7 to the Manhattan estimate lets repeated searches between the
            // same points pick different routes.
            Graph.Heuristic = (a, b) =>
                AStar.Manhattan(a, b) + FP.Random.Float(4, 7);

            Valid = new List<Point>();
            for (int x = 0; x < grid.Columns; ++x)
                for (int y = 0; y < grid.Rows; ++y)
                    if (grid.GetTile(x, y))
                        Valid.Add(new Point(x * 32, y * 32));
            AddResponse(Citizen.Messages.GetRandomPath, GetRandomPath);
            AddResponse(Citizen.Messages.GetPath, GetPath);
        }

        public void GetRandomPath(params object[] args)
        {
            Citizen c = args[0] as Citizen;
            
            Point end = GetRandomValidPosition();
            AStar.Path path = Solver.GetPath(Graph.GetNode(c.X, c.Y), Graph.GetNode(end.X, end.Y));

            c.OnMessage(Citizen.Messages.SetPath, path);
        }

        public Point GetRandomValidPosition()
        {
            return FP.Choose.From(Valid);
        }

        public void GetPath(params object[] args)
        {
            Citizen c = args[0] as Citizen;

            // The coordinates arrive boxed as objects, so Convert.ToSingle turns them into floats
            // whatever numeric type was sent.
            Point end = new Point(Convert.ToSingle(args[1]), Convert.ToSingle(args[2]));
            AStar.Path path = Solver.GetPath(Graph.GetNode(c.X, c.Y), Graph.GetNode(end.X, end.Y));

            c.OnMessage(Citizen.Messages.SetPath, path);
        }
    }
}
