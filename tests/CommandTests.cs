/*
 * Headless tests that run each NodeControl context-menu command the way a user would: they show
 * the menu and execute the item with the matching header. They then check the graph, the clipboard
 * or the owned windows. Each test gets a fresh graph of two nodes with three connections, plus a
 * control showing the first node. The last test clears the control's node and checks that no
 * command changes anything.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.VisualTree;
using NodeGraph.Editor.Controls;
using NodeGraph.Editor.Models;
using Xunit;
using static NodeGraph.Editor.Tests.TestApp;

namespace NodeGraph.Editor.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// The node name, then one line per port from PortModel.ToString, which prints the full
        /// type name.
        /// </summary>
        private static readonly string Text = string.Join(Environment.NewLine, "加算", "A: System.Int32 = 3", "和: System.Int32 = 7");
        private readonly GraphModel _graph = new GraphModel();
        private readonly NodeModel _add = new NodeModel("加算", new PortModel("A", typeof(int), true, 3), new PortModel("和", typeof(int), false, 7));
        private readonly NodeModel _other = new NodeModel("n", new PortModel("i", typeof(int), true), new PortModel("o", typeof(int), false));
        private readonly NodeControl _control;

        // Two nodes connected both ways, and the other node to itself.
        public CommandTests()
        {
            _graph.AddNode(_add);
            _graph.AddNode(_other);
            _graph.Connect(_other.Ports[1], _add.Ports[0]);
            _graph.Connect(_add.Ports[1], _other.Ports[0]);
            // After the first node's connections go, only this self-connection of the other node
            // is left.
            _graph.Connect(_other.Ports[1], _other.Ports[0]);
            _control = Show(_add)[0];
        }

        private Window Window => (Window)_control.GetVisualRoot();

        private Task<string> Clipboard => Window.Clipboard.TryGetTextAsync();

        // Runs a command as a user does: through its item in the shown context menu.
        private void Choose(string header)
        {
            var menu = (MenuFlyout)_control.ContextFlyout;
            menu.ShowAt(_control);
            // Single fails the test when a header is missing or appears twice.
            MenuItem item = menu.Items.OfType<MenuItem>().Single(i => (string)i.Header == header);
            item.Command.Execute(item.CommandParameter);
            // Closes the menu, so each call starts from a closed one.
            menu.Hide();
        }

        private void AssertOnlyTheOtherNodesOwnConnectionIsLeft() =>
            Assert.Equal(new[] { new ConnectionModel(_other.Ports[1], _other.Ports[0]) }, _graph.Connections);

        [AvaloniaFact]
        public void LeftClickSelectsOnlyTheClickedNode()
        {
            NodeControl[] controls = Show(_add, _other);
            _add.IsSelected = true;
            var window = (Window)controls[1].GetVisualRoot();

            // The point 5,5 inside the second control, in window coordinates. The press reaches
            // OnPointerPressed, which selects through the graph.
            window.MouseDown(controls[1].TranslatePoint(new Point(5.0, 5.0), window).Value, MouseButton.Left);

            // Only the clicked node is selected, as the :selected pseudo class shows.
            Assert.Equal((false, true), (controls[0].Classes.Contains(":selected"), controls[1].Classes.Contains(":selected")));
            // Hovered and selected shows the selected border.
            Assert.Same(Resource("NodeBorderSelectedBrush"), controls[1].BorderBrush);
        }

        [AvaloniaFact]
        public void DeleteRemovesTheNodeAndItsConnections()
        {
            Choose("削除(_D)");

            Assert.Equal(new[] { _other }, _graph.Nodes);
            AssertOnlyTheOtherNodesOwnConnectionIsLeft();
        }

        [AvaloniaFact]
        public void DuplicateAddsACopyWithPortsAndValuesWithoutConnections()
        {
            Choose("複製(_U)");

            NodeModel copy = _graph.Nodes[2];
            Assert.Equal(_add.Ports.Select(p => p.ToString()).Prepend("加算"), copy.Ports.Select(p => p.ToString()).Prepend(copy.Name));
            // PortModel does not override Equals, so an empty intersection shows that the copy has
            // new port objects.
            Assert.Empty(copy.Ports.Intersect(_add.Ports));
            // The copy has no connections, so the count stays at 3.
            Assert.Equal(3, _graph.Connections.Count);
        }

        [AvaloniaFact]
        public async Task CopyPutsTheNodeAsTextOnTheClipboard()
        {
            Choose("コピー(_C)");

            Assert.Equal(Text, await Clipboard);
            Assert.Equal(2, _graph.Nodes.Count);
        }

        [AvaloniaFact]
        public async Task CutCopiesThenDeletesTheNode()
        {
            Choose("カット(_X)");

            Assert.Equal(Text, await Clipboard);
            Assert.Equal(new[] { _other }, _graph.Nodes);
        }

        [AvaloniaFact]
        public void DisconnectAllRemovesOnlyTheNodesConnections()
        {
            Choose("すべての接続を解除(_A)");

            AssertOnlyTheOtherNodesOwnConnectionIsLeft();
            Assert.Equal(2, _graph.Nodes.Count);
        }

        [AvaloniaFact]
        public void PropertiesOpensAnOwnedWindowWithPortsValuesAndConnectionCounts()
        {
            Choose("プロパティ(_P)");

            Window properties = Window.OwnedWindows.Single();
            Assert.Equal("加算", properties.Title);
            // Each port of the first node has one connection: A from the other node's output, and
            // the sum to the other node's input.
            Assert.Equal(string.Join(Environment.NewLine, "名前: 加算", "状態: Idle", "A: System.Int32 = 3 (接続: 1)", "和: System.Int32 = 7 (接続: 1)"),
                ((TextBlock)properties.Content).Text);
        }

        [AvaloniaFact]
        public async Task ControlWithoutANodeDoesNothing()
        {
            // A known text, so an untouched clipboard can be told apart.
            await Window.Clipboard.SetTextAsync("前");
            _control.Node = null;

            // Every item is run, the properties item too, and none may act.
            foreach (MenuItem item in ((MenuFlyout)_control.ContextFlyout).Items.OfType<MenuItem>())
                Choose((string)item.Header);

            Assert.Equal(("前", 2, 3), (await Clipboard, _graph.Nodes.Count, _graph.Connections.Count));
            Assert.Empty(Window.OwnedWindows);
        }
    }
}
