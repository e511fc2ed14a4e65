/*
 * Checks the node graph theme against live controls. Each test shows nodes through TestApp.Show
 * and finds named template parts in the visual tree. It then compares their brushes, shadows,
 * opacity, visibility and text with the theme's resources or the type converter.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using NodeGraph.Editor.Controls;
using NodeGraph.Editor.Models;
using Xunit;
using static NodeGraph.Editor.Tests.TestApp;

namespace NodeGraph.Editor.Tests
{
    public class ThemeTests
    {
        /// <summary>
        /// Single throws when no descendant of type T has the name, or when more than one does, so
        /// a test fails if the template drops or duplicates a part.
        /// </summary>
        private static T Part<T>(Visual control, string name) where T : Control =>
            control.GetVisualDescendants().OfType<T>().Single(c => c.Name == name);

        /// <summary>
        /// Calls the converter directly with no parameter or culture, giving the brush expected on
        /// a port ring of that type.
        /// </summary>
        private static object Ring(object type) => new TypeToColorConverter().Convert(type, typeof(IBrush), null, null);

        [AvaloniaFact]
        public void NodeIsDrawnWithItsNameAndAPortControlPerPort()
        {
            Border border = Part<Border>(Show(new NodeModel("加算", new PortModel("A", typeof(int), true), new PortModel("和", typeof(int), false)))[0], "Node");

            Assert.Equal((Resource("NodeBackgroundBrush"), Resource("NodeBorderBrush")), (border.Background, border.BorderBrush));
            Assert.Equal((new Thickness(2.0), new CornerRadius(4.0)), (border.BorderThickness, border.CornerRadius));
            Assert.Contains(border.GetVisualDescendants().OfType<TextBlock>(), t => t.Text == "加算");
            // The port names must appear in the same order the ports were passed to the model.
            Assert.Equal(new[] { "A", "和" }, border.GetVisualDescendants().OfType<PortControl>().Select(p => p.Port.Name));
        }

        [AvaloniaFact]
        public void HoverShowsTheHoverBorder()
        {
            NodeControl control = Show(new NodeModel("n"))[0];

            ((Window)control.GetVisualRoot()).MouseMove(new Point(65.0, 65.0));

            // Checks the NodeControl's own BorderBrush, not the inner border named Node.
            Assert.Same(Resource("NodeBorderHoverBrush"), control.BorderBrush);
        }

        [AvaloniaFact]
        public void RunStatesSetGlowDimmingAndExceptionBorderOnTheNodeBorder()
        {
            var node = new NodeModel("n");
            // The state is read right after setting the status, with no dispatcher run between, so
            // the styles must react at once.
            Border border = Part<Border>(Show(node)[0], "Node");
            (double, object) Look(ExecutionStatus status)
            {
                node.ExecutionStatus = status;
                return (border.Opacity, border.BoxShadow);
            }

            Assert.Equal((1.0, default(BoxShadows)), Look(ExecutionStatus.Idle));
            Assert.Equal((1.0, Resource("NodeExecutingBoxShadow")), Look(ExecutionStatus.Executing));
            Assert.Equal((0.5, default(BoxShadows)), Look(ExecutionStatus.Executed));
            Assert.Equal((0.5, default(BoxShadows)), Look(ExecutionStatus.Waiting));
            Assert.Equal((1.0, Resource("NodeExceptionBoxShadow")), Look(ExecutionStatus.Exception));
            // This runs after the Exception step, so it checks the border brush while the node is
            // in Exception.
            Assert.Same(Resource("BadgeExceptionBackgroundBrush"), border.BorderBrush);
        }

        [AvaloniaFact]
        public void PortsShowRingTooltipNameAwayFromTheEdgeAndTheInputValue()
        {
            var input = new PortModel("A", typeof(int), true, 3);
            PortControl[] ports = Show(new NodeModel("n", input, new PortModel("和", typeof(string), false)))[0]
                .GetVisualDescendants().OfType<PortControl>().ToArray();
            (bool, bool, bool) Shown(PortControl port) =>
                (Part<TextBlock>(port, "LeftText").IsVisible, Part<TextBlock>(port, "RightText").IsVisible, Part<Border>(port, "Border").IsVisible);

            Assert.Equal((Ring(typeof(int)), Ring(typeof(string))), (Part<Ellipse>(ports[0], "PART_PortEllipse").Stroke, Part<Ellipse>(ports[1], "PART_PortEllipse").Stroke));
            // The tooltip is attached to the PortControl's single visual child, and opening it
            // lets the test read the tip, which holds the type's full name.
            var grid = (Control)ports[0].GetVisualChildren().Single();
            ToolTip.SetIsOpen(grid, true);
            Assert.Equal("System.Int32", ((TextBlock)ToolTip.GetTip(grid)).Text);
            Assert.Equal(((false, true, true), (true, false, false)), (Shown(ports[0]), Shown(ports[1])));
            // The second port's name goes into LeftText, the only one of the three parts shown for
            // it.
            Assert.Equal("和", Part<TextBlock>(ports[1], "LeftText").Text);
            // Changing the value after the node is shown must update the text, so the value is
            // bound rather than copied once.
            input.Value = 42;
            Assert.Equal("42", ((TextBlock)Part<Border>(ports[0], "Border").Child).Text);
        }

        [AvaloniaFact]
        public void CommonTypesKeepTheirOwnRingColourAndOthersGetTheDefault()
        {
            // Assert.Same requires the converter to return the same brush instance on repeated
            // calls.
            Assert.Same(Ring(typeof(int)), Ring(typeof(int)));
            Assert.Equal(5, new[] { typeof(bool), typeof(int), typeof(float), typeof(double), typeof(string) }.Select(Ring).Distinct().Count());
            // A type outside the common set, such as Window, gets the same brush as null, and that
            // default differs from the int brush.
            Assert.Equal((Ring(null), false), (Ring(typeof(Window)), Ring(null) == Ring(typeof(int))));
        }
    }
}
