using System.Collections.Generic;
using System.Linq;

namespace NodeGraph.Editor.Models
{
    public class NodeModel : ObservableModel
    {
        private ExecutionStatus _executionStatus;
        private bool _isSelected;

        public NodeModel(string name, params PortModel[] ports)
        {
            Name = name;
            Ports = ports;
        }

        public string Name { get; }

        public IReadOnlyList<PortModel> Ports { get; }

        public GraphModel Graph { get; internal set; }

        public ExecutionStatus ExecutionStatus
        {
            get => _executionStatus;
            set => Set(ref _executionStatus, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        /// <summary>
        /// Copies the node with its ports and their values; the copy is idle, unselected and in
        /// no graph, so it has no connections.
        /// </summary>
        public NodeModel Clone() =>
            new NodeModel(Name, Ports.Select(p => new PortModel(p.Name, p.Type, p.IsInput, p.Value)).ToArray());
    }
}
