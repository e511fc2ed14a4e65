/*
 * Builds the control theme for NodeControl. Base setters give it dynamic-resource brushes, a
 * 2-pixel border and 4-pixel corners, and a context flyout whose menu items bind to the control's
 * command properties. The visual tree is supplied by a template that Build_2 creates when the
 * template is applied. Nested styles then recolour the border on hover and selection, and restyle
 * the template's Border named "Node" according to the node's execution status.
 */
using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data.Core;
using Avalonia.Input;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Styling;
using NodeGraph.Editor.Controls;
using NodeGraph.Editor.Models;

namespace CompiledAvaloniaXaml
{
    public partial class AvaloniaResources
    {
        private partial class XamlClosure_5
        {
            public static unsafe object Build_1(IServiceProvider serviceProvider)
            {
                var theme = new ControlTheme { TargetType = typeof(NodeControl) };

                theme.Add(new Setter(TemplatedControl.BackgroundProperty, new DynamicResourceExtension("NodeBackgroundBrush")));
                theme.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("NodeBorderBrush")));
                theme.Add(new Setter(TemplatedControl.BorderThicknessProperty, new Thickness(2.0, 2.0, 2.0, 2.0)));
                theme.Add(new Setter(TemplatedControl.CornerRadiusProperty, new CornerRadius(4.0, 4.0, 4.0, 4.0)));
                // With clipping off, children such as the inner Border's box shadow are not cut at
                // the node's edge.
                theme.Add(new Setter(Visual.ClipToBoundsProperty, false));

                var contextMenu = new MenuFlyout();
                // Separators split the items into groups: node actions, clipboard actions,
                // disconnecting, and properties.
                contextMenu.Items.Add(CreateMenuItem("削除(_D)", "DeleteNodeCommand", static o => ((NodeControl)o).DeleteNodeCommand, "Delete"));
                contextMenu.Items.Add(CreateMenuItem("複製(_U)", "CopyNodeCommand", static o => ((NodeControl)o).CopyNodeCommand, "Ctrl+D"));
                contextMenu.Items.Add(new Separator());
                contextMenu.Items.Add(CreateMenuItem("コピー(_C)", "CopyCommand", static o => ((NodeControl)o).CopyCommand, "C"));
                contextMenu.Items.Add(CreateMenuItem("カット(_X)", "CutCommand", static o => ((NodeControl)o).CutCommand, "X"));
                contextMenu.Items.Add(new Separator());
                // A null gesture leaves InputGesture unset, so no shortcut text is shown for this
                // item.
                contextMenu.Items.Add(CreateMenuItem("すべての接続を解除(_A)", "DisconnectAllCommand", static o => ((NodeControl)o).DisconnectAllCommand, null));
                contextMenu.Items.Add(new Separator());
                contextMenu.Items.Add(CreateMenuItem("プロパティ(_P)", "ShowPropertiesCommand", static o => ((NodeControl)o).ShowPropertiesCommand, null));
                theme.Add(new Setter(Control.ContextFlyoutProperty, contextMenu));

                // The template holds a deferred factory rather than a built tree: a pointer to
                // Build_2 plus the captured serviceProvider, so a fresh tree is created each time
                // the template is applied.
                theme.Add(new Setter(TemplatedControl.TemplateProperty, new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV3<Control>((nint)(delegate*<IServiceProvider, object>)&Build_2, serviceProvider)
                }));

                var pointerOverStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":pointerover") };
                pointerOverStyle.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("NodeBorderHoverBrush")));
                theme.Add(pointerOverStyle);

                // This is added after the pointer-over style, so when a selected node is also
                // under the pointer, this later, equally specific style's brush applies.
                var selectedStyle = new Style { Selector = Selectors.Class(Selectors.Nesting(null), ":selected") };
                selectedStyle.Add(new Setter(TemplatedControl.BorderBrushProperty, new DynamicResourceExtension("NodeBorderSelectedBrush")));
                theme.Add(selectedStyle);

                // Executing adds a glow; Executed and Waiting both dim the Border to half opacity;
                // Exception adds a shadow and also sets the Border's own brush. All four act on
                // the inner Border, not on the NodeControl.
                var executingStyle = new Style { Selector = NodeBorderSelector(ExecutionStatus.Executing) };
                executingStyle.Add(new Setter(Border.BoxShadowProperty, new DynamicResourceExtension("NodeExecutingBoxShadow")));
                theme.Add(executingStyle);

                var executedStyle = new Style { Selector = NodeBorderSelector(ExecutionStatus.Executed) };
                executedStyle.Add(new Setter(Visual.OpacityProperty, 0.5));
                theme.Add(executedStyle);

                var exceptionStyle = new Style { Selector = NodeBorderSelector(ExecutionStatus.Exception) };
                exceptionStyle.Add(new Setter(Border.BoxShadowProperty, new DynamicResourceExtension("NodeExceptionBoxShadow")));
                exceptionStyle.Add(new Setter(Border.BorderBrushProperty, new DynamicResourceExtension("BadgeExceptionBackgroundBrush")));
                theme.Add(exceptionStyle);

                var waitingStyle = new Style { Selector = NodeBorderSelector(ExecutionStatus.Waiting) };
                waitingStyle.Add(new Setter(Visual.OpacityProperty, 0.5));
                theme.Add(waitingStyle);

                return theme;

                // Each item binds Command through a one-step compiled path. getCommand casts the
                // source to NodeControl, so the binding only resolves against a NodeControl
                // source, and commandName is the property name used for change notification.
                static MenuItem CreateMenuItem(string header, string commandName, Func<object, object> getCommand, string gesture)
                {
                    var item = new MenuItem { Header = header };
                    var binding = new CompiledBindingExtension(new CompiledBindingPathBuilder(1)
                        .Property(new ClrPropertyInfo(commandName, getCommand, null, typeof(ICommand)),
                            PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                        .Build());
                    item.Bind(MenuItem.CommandProperty, binding);
                    // A gesture string such as "Ctrl+D" is parsed into a KeyGesture once, when the
                    // menu is built.
                    if (gesture != null)
                        item.InputGesture = KeyGesture.Parse(gesture);
                    return item;
                }

                // For Executing, this matches a Border named "Node" inside the template of a
                // NodeControl whose ExecutionStatusProperty equals Executing. The selector is
                // built inside-out: the nesting parent, then the property test, then the template
                // boundary, then the type, then the name.
                static Selector NodeBorderSelector(ExecutionStatus status)
                {
                    return Selectors.Name(
                        Selectors.OfType(
                            Selectors.Template(Selectors.PropertyEquals(Selectors.Nesting(null), NodeControl.ExecutionStatusProperty, status)),
                            typeof(Border)),
                        "Node");
                }
            }
        }
    }
}
