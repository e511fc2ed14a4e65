using System;

namespace NodeGraph.Editor.Models
{
    /// <summary>
    /// A port of a node: an input on the node's left edge or an output on its right edge.
    /// </summary>
    public class PortModel : ObservableModel
    {
        private object _value;

        public PortModel(string name, Type type, bool isInput, object value = null)
        {
            Name = name;
            Type = type;
            IsInput = isInput;
            _value = value;
        }

        public string Name { get; }

        public Type Type { get; }

        public bool IsInput { get; }

        public object Value
        {
            get => _value;
            set => Set(ref _value, value);
        }

        /// <summary>
        /// The line that the copied text and the properties window show for this port.
        /// </summary>
        public override string ToString() => $"{Name}: {Type} = {Value}";
    }
}
