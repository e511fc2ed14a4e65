using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using NodeGraph.Editor.Controls;
using NodeGraph.Editor.Models;

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        // Adds both themes, keyed by their control types. The dictionary is the builders' root
        // and parent, so the templates' static resources are found in it.
        internal static void AddThemes(ResourceDictionary resources)
        {
            var context = new XamlIlContext.Context<ResourceDictionary>(XamlIlRuntimeHelpers.CreateRootServiceProviderV3(null), new object[] { bw.cf.Singleton })
            {
                RootObject = resources
            };
            context.PushParent(resources);
            resources[typeof(NodeControl)] = XamlClosure_5.Build_1(context);
            resources[typeof(PortControl)] = bw.BuildPortControlTheme(context);
        }

        private partial class XamlClosure_5
        {
            /// <summary>
            /// Builds the NodeControl template: the Border named "Node" that the run-state styles
            /// target, with the node's name above one PortControl per port.
            /// </summary>
            public static object Build_2(IServiceProvider serviceProvider)
            {
                var border = new Border { Name = "Node" };
                ((INameScope)serviceProvider.GetService(typeof(INameScope))).Register("Node", border);
                // Template bindings rank below the run-state style triggers, so the exception
                // style's border brush wins over the control's.
                border.Bind(Border.BackgroundProperty, (IBinding)new TemplateBinding(TemplatedControl.BackgroundProperty));
                border.Bind(Border.BorderBrushProperty, (IBinding)new TemplateBinding(TemplatedControl.BorderBrushProperty));
                border.Bind(Border.BorderThicknessProperty, (IBinding)new TemplateBinding(TemplatedControl.BorderThicknessProperty));
                border.Bind(Border.CornerRadiusProperty, (IBinding)new TemplateBinding(TemplatedControl.CornerRadiusProperty));

                // The control is its own DataContext, so these paths start at the control.
                var name = new TextBlock { Margin = new Thickness(8.0, 4.0, 8.0, 4.0), FontWeight = FontWeight.Bold };
                name.Bind(TextBlock.TextProperty, new Binding("Node.Name"));
                var ports = new ItemsControl
                {
                    // Templated controls clip by default, which would cut the rings in half.
                    ClipToBounds = false,
                    // A port is 100 px wide, 200 with an input's value box, and its ring is
                    // centred in the first 100 px; shifting it by 50 px puts the ring on the
                    // node's left edge for an input and on its right edge for an output.
                    ItemTemplate = new FuncDataTemplate<PortModel>((port, _) => new PortControl
                    {
                        Port = port,
                        Width = port.IsInput ? 200.0 : 100.0,
                        HorizontalAlignment = port.IsInput ? HorizontalAlignment.Left : HorizontalAlignment.Right,
                        Margin = port.IsInput ? new Thickness(-50.0, 2.0, 0.0, 2.0) : new Thickness(0.0, 2.0, -50.0, 2.0)
                    })
                };
                ports.Bind(ItemsControl.ItemsSourceProperty, new Binding("Node.Ports"));
                border.Child = new StackPanel { Children = { name, ports } };
                return border;
            }
        }
    }
}
