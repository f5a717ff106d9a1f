using Priority_Queue;
using System;
using System.Collections.Generic;

namespace Indigo.Solvers
{
    /// <summary>
    /// Nodes compare equal by coordinates, not by reference, so two separate instances at the same
    /// X and Y count as the same node everywhere, including as keys in Connections.
    /// </summary>
    public class PathNode : FastPriorityQueueNode
    {
        /// <summary>
        ///     Contains the connections from this PathNode.
        ///     The key (first) value is the PathNode connection, and the 'Value' value is the distance (or cost) from this node to the
        ///     connection.
        /// </summary>
        private Dictionary<PathNode, float> Connections;

        /// <summary>
        ///     Returns the x coordinate. This must be set in the constructor and can never be changed.
        /// </summary>
        public float X { get; private set; }

        /// <summary>
        ///     Returns the y coordinate. This must be set in the constructor and can never be changed.
        /// </summary>
        public float Y { get; private set; }

        /// <summary>
        ///     The count of connections this PathNode has.
        /// </summary>
        public int ConnectionCount
        {
            get { return Connections.Count; }
        }

        /// <summary>
        ///     Instantiates a new instance of PathNode.
        /// </summary>
        /// <param name="x">The PathNode x coordinate</param>
        /// <param name="y">The PathNode y coordinate</param>
        public PathNode(float x, float y)
        {
            Connections = new Dictionary<PathNode, float>();

            // X and Y feed Equals and GetHashCode, so they are only set here. A node already used
            // as a dictionary key would be lost if they changed.
            X = x;
            Y = y;
        }

        /// <summary>
        ///     Adds a PathNode to <see cref="Connections" />.
        /// </summary>
        /// <param name="node">The PathNode to add</param>
        /// <param name="cost">The cost to this PathNode</param>
        public void AddConnection(PathNode node, float cost)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            // Indexer assignment rather than Add, so linking to an already connected node, or to
            // any node with the same coordinates, replaces its cost instead of throwing.
            Connections[node] = cost;
        }

        /// <summary>
        ///     Removes a connecting PathNode.
        /// </summary>
        /// <param name="node">The PathNode to remove.</param>
        /// <returns>True if the removal was successful, false if otherwise.</returns>
        public bool RemoveConnection(PathNode node)
        {
            // Dictionary.Remove throws ArgumentNullException for a null node. A node with equal
            // coordinates removes the same entry.
            return Connections.Remove(node);
        }

        /// <summary>
        ///     Gets the cost of the connection to a PathNode.
        /// </summary>
        /// <param name="node">The PathNode connection to get cost for.</param>
        /// <returns>The cost of the PathNode Connection.</returns>
        public float GetCostFor(PathNode node)
        {
            float value = 0.0f;
            if (Connections.TryGetValue(node, out value)) return value;
            // An unconnected node throws rather than returning a cost, so a missing link is never
            // mistaken for a free one.
            throw new KeyNotFoundException("Node was not a neighbor of this node.");
        }

        /// <summary>
        ///     Returns all of this PathNode's connections.
        /// </summary>
        /// <returns>An enumerable containing all connections.</returns>
        public IEnumerable<PathNode> Neighbors()
        {
            // This returns the live key collection, not a copy. Adding or removing connections
            // while enumerating it throws InvalidOperationException.
            return Connections.Keys;
        }

        /// <summary>
        ///     Whether this node contains a path to another node or not.
        /// </summary>
        /// <param name="other">The other node you want to see.</param>
        /// <returns>Whether the other node has a path to this node.</returns>
        private bool IsConnectedTo(PathNode other)
        {
            return Connections.ContainsKey(other);
        }

        #region Equality overrides

        /// <summary>
        ///     Whether this PathNode equals another object.
        /// </summary>
        /// <param name="obj">The object in question.</param>
        /// <returns>Whether this PathNode equals the passed object.</returns>
        public override bool Equals(Object obj)
        {
            var other = (obj as PathNode);
            if (other == null) return false;
            return Object.Equals(X, other.X) &&
                   Object.Equals(Y, other.Y);
        }

        /// <summary>
        ///     Gets the hash code of this PathNode object.
        /// </summary>
        /// <returns>The int hash code.</returns>
        public override int GetHashCode()
        {
            // For strategy, see: http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-overriding-gethashcode.
            int hash = 0;
            // Products overflow and wrap in the default unchecked context. The two different
            // multipliers mean swapping X and Y does not, in general, give the same hash.
            hash += 1000000009 * X.GetHashCode();
            hash += 1000000021 * Y.GetHashCode();
            return hash;
        }

        /// <summary>
        ///     Compares two PathNodes to each other for equality.
        /// </summary>
        /// <param name="lhs">The PathNode on the left-hand side.</param>
        /// <param name="rhs">The PathNode on the right-hand side.</param>
        /// <returns>True if the PathNodes are equal, false if otherwise.</returns>
        public static bool operator ==(PathNode lhs, PathNode rhs)
        {
            // Check if we're comparing the same object (or two nulls)
            if (Object.ReferenceEquals(lhs, rhs))
                return true;

            // Check for nulls
            if (Object.ReferenceEquals(lhs, null) || Object.ReferenceEquals(rhs, null))
                return false;

            // Dispatch to the underlying equality logic
            return lhs.Equals(rhs);
        }

        /// <summary>
        ///     Compares two PathNodes to each other for inequality.
        /// </summary>
        /// <param name="lhs">The PathNode on the left-hand side.</param>
        /// <param name="rhs">The PathNode on the right-hand side.</param>
        /// <returns>True if the PathNodes are not equal, false if otherwise.</returns>
        public static bool operator !=(PathNode lhs, PathNode rhs)
        {
            // Defined through == so the two operators can never disagree.
            return !(lhs == rhs);
        }

        #endregion // Equality overrides
    }
}
