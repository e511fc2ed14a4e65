/*
 * Sets up a headless Avalonia application for the tests with the Fluent theme and the node graph
 * theme, and gives tests a resource lookup plus a helper that shows node controls in a window so
 * their visual trees can be inspected.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Themes.Fluent;
using Avalonia.Threading;
using NodeGraph.Editor.Controls;
using NodeGraph.Editor.Models;

[assembly: AvaloniaTestApplication(typeof(NodeGraph.Editor.Tests.TestApp))]

namespace NodeGraph.Editor.Tests
{
    // Loads the themes the way the example does.
    public class TestApp : Application
    {
        /// <summary>
        /// The headless test runner uses this to build the app, so no real windowing platform is
        /// needed.
        /// </summary>
        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<TestApp>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

        public override void Initialize()
        {
            Styles.Add(new FluentTheme());
            Resources.MergedDictionaries.Add(new NodeGraphTheme());
        }

        public static object Resource(string key) => Current.FindResource(key);

        // Shows a NodeControl per node in a new window.
        public static NodeControl[] Show(params NodeModel[] nodes)
        {
            // The 60-pixel margin puts the first node 60 pixels in from the window's top-left, so
            // the point (65, 65) used by the hover test lands inside it.
            var panel = new StackPanel { Margin = new Thickness(60.0) };
            panel.Children.AddRange(nodes.Select(n => new NodeControl { Node = n }));
            new Window { Content = panel }.Show();
            // Runs queued UI-thread jobs so the work started by showing the window is done before
            // tests read the visual tree.
            Dispatcher.UIThread.RunJobs();
            return panel.Children.Cast<NodeControl>().ToArray();
        }
    }
}
