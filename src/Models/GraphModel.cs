/*
 * Keeps a graph's nodes and its output-to-input connections in observable collections, so bound
 * views follow each change. AddNode and RemoveNode set and clear each node's Graph link, which the
 * node commands use to reach the graph.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace NodeGraph.Editor.Models
{
    /// <summary>
    /// A connection from an output port to an input port.
    /// </summary>
    public record ConnectionModel(PortModel Output, PortModel Input);

    public class GraphModel
    {
        public ObservableCollection<NodeModel> Nodes { get; } = new ObservableCollection<NodeModel>();

        public ObservableCollection<ConnectionModel> Connections { get; } = new ObservableCollection<ConnectionModel>();

        public void AddNode(NodeModel node)
        {
            node.Graph = this;
            Nodes.Add(node);
        }

        public void RemoveNode(NodeModel node)
        {
            DisconnectAll(node);
            Nodes.Remove(node);
            node.Graph = null;
        }

        /// <summary>
        /// Adds the pair without any check, so a repeated call adds a second, equal connection.
        /// </summary>
        public void Connect(PortModel output, PortModel input) => Connections.Add(new ConnectionModel(output, input));

        /// <summary>
        /// Removes every connection at any port of the node; the graph's other connections stay.
        /// </summary>
        public void DisconnectAll(NodeModel node)
        {
            // The matches are copied with ToList first, since removing from the collection while
            // its query still enumerates it would throw.
            foreach (ConnectionModel connection in Connections.Where(c => node.Ports.Contains(c.Output) || node.Ports.Contains(c.Input)).ToList())
                Connections.Remove(connection);
        }

        public int ConnectionCount(PortModel port) => Connections.Count(c => c.Output == port || c.Input == port);

        public void Select(NodeModel node)
        {
            // A node outside the graph leaves every node unselected.
            foreach (NodeModel other in Nodes)
                other.IsSelected = other == node;
        }
    }
}
