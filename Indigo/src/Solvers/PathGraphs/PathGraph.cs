using System;

namespace Indigo.Solvers.PathGraphs
{
    /// <summary>
    /// A set of linked PathNodes that AStar searches, and the estimate guiding the search.
    /// </summary>
    public abstract class PathGraph
    {
        /// <summary>
        ///     Estimates the cost from the first node to the second. Defaults to
        ///     <see cref="AStar.Manhattan" />. A null heuristic counts as an estimate of zero.
        /// </summary>
        public Func<PathNode, PathNode, float> Heuristic;

        /// <summary>
        ///     Instantiates a new PathGraph with the Manhattan heuristic.
        /// </summary>
        protected PathGraph()
        {
            Heuristic = AStar.Manhattan;
        }

        /// <summary>
        ///     Gets the node at a position.
        /// </summary>
        /// <param name="x">The x position, in pixels</param>
        /// <param name="y">The y position, in pixels</param>
        /// <returns>The node there, or null where there is none.</returns>
        public abstract PathNode GetNode(float x, float y);
    }
}
