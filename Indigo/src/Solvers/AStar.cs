using Priority_Queue;
using System;
using System.Collections.Generic;
using Indigo.Solvers.PathGraphs;

namespace Indigo.Solvers
{
    /// <summary>
    /// Finds the cheapest path between two nodes of a PathGraph, guided by the graph's heuristic.
    /// Not thread-safe: the nodes themselves carry their queue position during a search.
    /// </summary>
    public class AStar
    {
        /// <summary>
        ///     The starting capacity of the open queue; it doubles whenever it fills.
        /// </summary>
        private const int InitialQueueSize = 64;

        private PathGraph Graph;

        /// <summary>
        ///     The open nodes, cheapest estimated total first. Empty between searches.
        /// </summary>
        private FastPriorityQueue<PathNode> Open;

        /// <summary>
        ///     Instantiates a new AStar solver.
        /// </summary>
        /// <param name="graph">The graph whose heuristic guides the search</param>
        public AStar(PathGraph graph)
        {
            if (graph == null)
                throw new ArgumentNullException("graph");

            Graph = graph;
            Open = new FastPriorityQueue<PathNode>(InitialQueueSize);
        }

        /// <summary>
        ///     Finds the cheapest path from one node to another, following each node's connections.
        /// </summary>
        /// <param name="start">The node to start at</param>
        /// <param name="goal">The node to reach</param>
        /// <returns>The path, start and goal included; empty for a null end or when there is no route.</returns>
        public Path GetPath(PathNode start, PathNode goal)
        {
            if (start == null || goal == null)
                return new Path(new List<PathNode>());

            if (start == goal)
                return new Path(new List<PathNode> { start });

            // Nodes are keyed by coordinates (see PathNode), so equal instances share entries.
            var costs = new Dictionary<PathNode, float>();
            var cameFrom = new Dictionary<PathNode, PathNode>();
            var closed = new HashSet<PathNode>();
            // The instance actually in the queue for each open node, for UpdatePriority.
            var queued = new Dictionary<PathNode, PathNode>();

            try
            {
                costs[start] = 0;
                Enqueue(queued, start, Estimate(start, goal));

                while (Open.Count > 0)
                {
                    PathNode current = Open.Dequeue();
                    Open.ResetNode(current);
                    queued.Remove(current);

                    // Checked on leaving the queue, not on entering it, so a cheaper route found
                    // later still wins.
                    if (current == goal)
                        return BuildPath(cameFrom, current);

                    closed.Add(current);
                    float currentCost = costs[current];

                    foreach (PathNode next in current.Neighbors())
                    {
                        if (closed.Contains(next))
                            continue;

                        float cost = currentCost + current.GetCostFor(next);
                        float known;
                        if (costs.TryGetValue(next, out known) && cost >= known)
                            continue;

                        costs[next] = cost;
                        cameFrom[next] = current;

                        float priority = cost + Estimate(next, goal);
                        PathNode inQueue;
                        if (queued.TryGetValue(next, out inQueue))
                            Open.UpdatePriority(inQueue, priority);
                        else
                            Enqueue(queued, next, priority);
                    }
                }

                return new Path(new List<PathNode>());
            }
            finally
            {
                // Leave the queue empty and every node free for the next search, or another queue,
                // even if a heuristic threw.
                while (Open.Count > 0)
                    Open.ResetNode(Open.Dequeue());
            }
        }

        /// <summary>
        ///     The Manhattan distance between two nodes: |dx| + |dy|.
        /// </summary>
        /// <param name="a">The first node</param>
        /// <param name="b">The second node</param>
        /// <returns>The distance.</returns>
        public static float Manhattan(PathNode a, PathNode b)
        {
            return Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y);
        }

        /// <summary>
        ///     The graph's estimate from a node to the goal; zero without a heuristic.
        /// </summary>
        private float Estimate(PathNode node, PathNode goal)
        {
            var heuristic = Graph.Heuristic;
            return heuristic == null ? 0 : heuristic(node, goal);
        }

        /// <summary>
        ///     Adds a node to the open queue, doubling the queue first if it is full.
        /// </summary>
        private void Enqueue(Dictionary<PathNode, PathNode> queued, PathNode node, float priority)
        {
            // A full FastPriorityQueue does not grow by itself.
            if (Open.Count == Open.MaxSize)
                Open.Resize(Open.MaxSize * 2);

            Open.Enqueue(node, priority);
            queued[node] = node;
        }

        /// <summary>
        ///     Follows cameFrom back from the goal and returns the nodes start first.
        /// </summary>
        private static Path BuildPath(Dictionary<PathNode, PathNode> cameFrom, PathNode goal)
        {
            var nodes = new List<PathNode>();
            PathNode node = goal;
            PathNode previous;

            nodes.Add(node);
            while (cameFrom.TryGetValue(node, out previous))
            {
                node = previous;
                nodes.Add(node);
            }

            nodes.Reverse();
            return new Path(nodes);
        }

        /// <summary>
        /// A found path, start first, walked one node at a time: begin at First and call Pop() while
        /// Remaining is not 0, which visits every node once, the last included.
        /// </summary>
        public class Path
        {
            private List<PathNode> Nodes;

            /// <summary>
            ///     The number of Pop() calls made so far; the walker stands on Nodes[Popped].
            /// </summary>
            private int Popped;

            /// <summary>
            ///     Instantiates a new Path over nodes, start first.
            /// </summary>
            internal Path(List<PathNode> nodes)
            {
                Nodes = nodes;
            }

            /// <summary>
            ///     The number of nodes, start and goal included; 0 for no path.
            /// </summary>
            public int Count
            {
                get { return Nodes.Count; }
            }

            /// <summary>
            ///     The start node, or null for an empty path.
            /// </summary>
            public PathNode First
            {
                get { return Nodes.Count > 0 ? Nodes[0] : null; }
            }

            /// <summary>
            ///     The goal node, or null for an empty path.
            /// </summary>
            public PathNode Last
            {
                get { return Nodes.Count > 0 ? Nodes[Nodes.Count - 1] : null; }
            }

            /// <summary>
            ///     The nodes not yet stepped past, the current one included. Starts at Count.
            /// </summary>
            public int Remaining
            {
                get { return Nodes.Count - Popped; }
            }

            /// <summary>
            ///     Steps past the current node.
            /// </summary>
            /// <returns>The next node, or null once past the last.</returns>
            public PathNode Pop()
            {
                if (Popped >= Nodes.Count)
                    return null;

                ++Popped;
                return Popped < Nodes.Count ? Nodes[Popped] : null;
            }
        }
    }
}
