/*
 * Builds a demo graph of five nodes, four of them set to Executing, Executed, Exception or Waiting
 * and the number node left Idle, wires four connections and shows each node as a NodeControl in a
 * wrapping ItemsControl. Initialize runs first. It adds the Fluent styles and the NodeGraphTheme
 * dictionary, whose type-keyed themes and brushes the NodeControls and PortControls look up.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Styling;
using Avalonia.Themes.Fluent;
using NodeGraph.Editor.Controls;
using NodeGraph.Editor.Models;

namespace NodeGraph.Editor.Example
{
    /// <summary>
    /// Shows a small graph with a node in each run state.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Runs the app with the classic desktop lifetime, which keeps it running until its windows
        /// close.
        /// </summary>
        public static void Main(string[] args) =>
            AppBuilder.Configure<App>().UsePlatformDetect().StartWithClassicDesktopLifetime(args);

        public override void Initialize()
        {
            RequestedThemeVariant = ThemeVariant.Dark;
            Styles.Add(new FluentTheme());
            // Without this dictionary the NodeControl and PortControl themes and their brushes
            // would not be found.
            Resources.MergedDictionaries.Add(new NodeGraphTheme());
        }

        public override void OnFrameworkInitializationCompleted()
        {
            var number = new NodeModel("数値", new PortModel("値", typeof(int), false, 3));
            // The order of the ports fixes the indices that the Connect calls below use: A is 0, B
            // is 1 and the sum output is 2.
            var add = new NodeModel("加算", new PortModel("A", typeof(int), true, 3), new PortModel("B", typeof(int), true, 4),
                new PortModel("和", typeof(int), false, 7)) { ExecutionStatus = ExecutionStatus.Executing };
            var format = new NodeModel("書式", new PortModel("値", typeof(int), true, 7),
                new PortModel("文字列", typeof(string), false, "7")) { ExecutionStatus = ExecutionStatus.Executed };
            // The divide node gets no connection and shows the Exception state.
            var divide = new NodeModel("除算", new PortModel("A", typeof(double), true, 1.0), new PortModel("B", typeof(double), true, 0.0),
                new PortModel("商", typeof(double), false)) { ExecutionStatus = ExecutionStatus.Exception };
            var print = new NodeModel("表示", new PortModel("文字列", typeof(string), true, "7"),
                new PortModel("有効", typeof(bool), true, true)) { ExecutionStatus = ExecutionStatus.Waiting };
            var graph = new GraphModel();
            foreach (NodeModel node in new[] { number, add, format, divide, print })
                graph.AddNode(node);
            graph.Connect(number.Ports[0], add.Ports[0]);
            // The one output of the number node feeds both inputs, since Connect puts no limit on
            // an output's connections.
            graph.Connect(number.Ports[0], add.Ports[1]);
            graph.Connect(add.Ports[2], format.Ports[0]);
            graph.Connect(format.Ports[1], print.Ports[0]);

            ((IClassicDesktopStyleApplicationLifetime)ApplicationLifetime).MainWindow = new Window
            {
                Title = "NodeGraph.Editor",
                Width = 900.0,
                Height = 400.0,
                Content = new ItemsControl
                {
                    ItemsSource = graph.Nodes,
                    ItemsPanel = new FuncTemplate<Panel>(() => new WrapPanel()),
                    ItemTemplate = new FuncDataTemplate<NodeModel>((node, _) =>
                        new NodeControl { Node = node, Margin = new Thickness(70.0, 30.0), VerticalAlignment = VerticalAlignment.Top })
                }
            };
            base.OnFrameworkInitializationCompleted();
        }
    }
}
