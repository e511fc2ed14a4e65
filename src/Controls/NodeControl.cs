using System;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using NodeGraph.Editor.Models;

namespace NodeGraph.Editor.Controls
{
    /// <summary>
    /// Shows a node of a graph. The theme's context menu binds the commands below with the
    /// control as the binding source, so the control is its own DataContext.
    /// </summary>
    [PseudoClasses(":selected")]
    public class NodeControl : TemplatedControl
    {
        public static readonly StyledProperty<NodeModel> NodeProperty =
            AvaloniaProperty.Register<NodeControl, NodeModel>(nameof(Node));

        public static readonly StyledProperty<ExecutionStatus> ExecutionStatusProperty =
            AvaloniaProperty.Register<NodeControl, ExecutionStatus>(nameof(ExecutionStatus));

        public static readonly StyledProperty<bool> IsSelectedProperty =
            AvaloniaProperty.Register<NodeControl, bool>("IsSelected");

        public NodeControl()
        {
            DataContext = this;
            DeleteNodeCommand = new NodeCommand(this, node => node.Graph?.RemoveNode(node));
            CopyNodeCommand = new NodeCommand(this, node => node.Graph?.AddNode(node.Clone()));
            CopyCommand = new NodeCommand(this, CopyToClipboard);
            CutCommand = new NodeCommand(this, node =>
            {
                CopyToClipboard(node);
                node.Graph?.RemoveNode(node);
            });
            DisconnectAllCommand = new NodeCommand(this, node => node.Graph?.DisconnectAll(node));
            ShowPropertiesCommand = new NodeCommand(this, ShowProperties);
        }

        public NodeModel Node
        {
            get => GetValue(NodeProperty);
            set => SetValue(NodeProperty, value);
        }

        public ICommand DeleteNodeCommand { get; }

        public ICommand CopyNodeCommand { get; }

        public ICommand CopyCommand { get; }

        public ICommand CutCommand { get; }

        public ICommand DisconnectAllCommand { get; }

        public ICommand ShowPropertiesCommand { get; }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == NodeProperty)
            {
                // The state and the selection follow the node's, so the theme's styles show them.
                this.Bind(ExecutionStatusProperty, new Binding(nameof(NodeModel.ExecutionStatus)) { Source = Node });
                this.Bind(IsSelectedProperty, new Binding(nameof(NodeModel.IsSelected)) { Source = Node });
            }
            else if (change.Property == IsSelectedProperty)
                PseudoClasses.Set(":selected", change.GetNewValue<bool>());
        }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);
            if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
                Node?.Graph?.Select(Node);
        }

        // Puts the node's name and one line per port on the clipboard of the control's top level.
        private void CopyToClipboard(NodeModel node) =>
            TopLevel.GetTopLevel(this).Clipboard.SetTextAsync(
                string.Join(Environment.NewLine, node.Ports.Select(p => p.ToString()).Prepend(node.Name)));

        // Opens a read-only window, owned by the control's window, with the node's name and
        // state and each port with its number of connections.
        private void ShowProperties(NodeModel node)
        {
            var lines = node.Ports.Select(p => $"{p} (接続: {node.Graph?.ConnectionCount(p) ?? 0})")
                .Prepend($"状態: {node.ExecutionStatus}")
                .Prepend($"名前: {node.Name}");
            var window = new Window
            {
                Title = node.Name,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = new TextBlock { Text = string.Join(Environment.NewLine, lines), Margin = new Thickness(12.0) }
            };
            window.Show((Window)TopLevel.GetTopLevel(this));
        }

        private sealed class NodeCommand(NodeControl owner, Action<NodeModel> execute) : ICommand
        {
            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => true;

            // A control that shows no node has nothing to act on.
            public void Execute(object parameter)
            {
                if (owner.Node != null)
                    execute(owner.Node);
            }
        }
    }
}
