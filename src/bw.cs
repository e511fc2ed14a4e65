/*
 * Builds the visual tree for a port: a 20-pixel-high grid with a left label, a round port marker,
 * a right label and a bordered value box. Texts bind through the templated parent's
 * PortControl.PortProperty to members of the port object, and brushes come from resources looked
 * up by key. Both labels and the value box start hidden. Every element follows the same order:
 * BeginInit, attach to its parent, PushParent, set values and bindings, PopParent, EndInit. The
 * nested class cf holds a map of XML namespace info and a helper that creates its entries.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Data.Core;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using NodeGraph.Editor.Controls;

namespace CompiledAvaloniaXaml
{
    public partial class bw
    {
        private partial class XamlClosure_7
        {
            /// <summary>
            /// Creates the whole tree on each call and returns the root grid, with names registered
            /// in the context's name scope.
            /// </summary>
            public static object Build_2(IServiceProvider serviceProvider)
            {
                // The local functions below capture this context and change its
                // ProvideTargetProperty and parent stack, so they must run in the order written.
                XamlIlContext.Context<ResourceDictionary> context = CreateContext(serviceProvider);

                // Each path starts at the templated parent and reads PortControl.PortProperty as
                // an Avalonia property. It then reads the given member through a property-changed
                // accessor, so the bound value follows changes on the port object as well as
                // replacement of the port itself.
                CompiledBindingExtension PortBinding(IPropertyInfo member) =>
                    new CompiledBindingExtension(new CompiledBindingPathBuilder(1)
                        .TemplatedParent()
                        .Property(PortControl.PortProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                        .Property(member, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                        .Build());

                // ProvideTargetProperty is set only while ProvideValue runs, so the extension
                // knows its target. It is cleared afterwards so a later call never sees a stale
                // property.
                void BindProvided(AvaloniaObject target, AvaloniaProperty property, CompiledBindingExtension binding)
                {
                    context.ProvideTargetProperty = property;
                    CompiledBindingExtension provided = binding.ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    AvaloniaObjectExtensions.Bind(target, property, provided, null);
                }

                // The dynamic resource is turned into a binding, so the target updates if the
                // resource under the key is replaced.
                void BindResource(AvaloniaObject target, AvaloniaProperty property, string key)
                {
                    context.ProvideTargetProperty = property;
                    IBinding provided = new DynamicResourceExtension(key).ProvideValue(context);
                    context.ProvideTargetProperty = null;
                    AvaloniaObjectExtensions.Bind(target, property, provided, null);
                }

                Grid grid = new Grid();
                // The grid is made the intermediate root before any child exists, so resource and
                // name lookups made while the tree is built can resolve against it.
                context.IntermediateRoot = grid;
                grid.BeginInit();
                context.PushParent(grid);

                // Star, Auto, Star, Auto: the two labels share the leftover width around the
                // marker and value box. For example, in a grid 200 wide with the box hidden,
                // column 3 is 0 and column 1 is 12, so each label column gets (200 - 12) / 2 = 94.
                ColumnDefinitions columnDefinitions = new ColumnDefinitions();
                columnDefinitions.Capacity = 4;
                columnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                columnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                columnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                columnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                grid.ColumnDefinitions = columnDefinitions;
                grid.SetValue<double>(Layoutable.HeightProperty, 20.0, BindingPriority.Template);

                TextBlock toolTipText = new TextBlock();
                toolTipText.BeginInit();
                // The tooltip text block is the grid's ToolTip.Tip, not a grid child, but it is
                // still pushed as parent while its binding is provided.
                grid.SetValue<object>(ToolTip.TipProperty, toolTipText, BindingPriority.Template);
                context.PushParent(toolTipText);
                BindProvided(toolTipText, TextBlock.TextProperty, PortBinding(XamlIlHelpers.sp()));
                context.PopParent();
                toolTipText.EndInit();

                TextBlock leftText = new TextBlock();
                leftText.BeginInit();
                grid.Children.Add(leftText);
                context.PushParent(leftText);
                // The left label sits right-aligned against the marker with an 8-pixel gap.
                // Visibility and hit testing are off at Template priority, so a value set at a
                // higher priority is needed to show it.
                leftText.SetValue<int>(Grid.ColumnProperty, 0, BindingPriority.Template);
                leftText.Name = "LeftText";
                context.AvaloniaNameScope.Register("LeftText", leftText);
                BindProvided(leftText, TextBlock.TextProperty, PortBinding(XamlIlHelpers.sr()));
                BindResource(leftText, TextBlock.ForegroundProperty, "PortForegroundBrush");
                leftText.SetValue<VerticalAlignment>(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                leftText.SetValue<double>(TextBlock.FontSizeProperty, 11.0, BindingPriority.Template);
                leftText.SetValue<HorizontalAlignment>(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Right, BindingPriority.Template);
                leftText.SetValue<Thickness>(Layoutable.MarginProperty, new Thickness(0.0, 0.0, 8.0, 0.0), BindingPriority.Template);
                leftText.SetValue<bool>(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                leftText.SetValue<bool>(Visual.IsVisibleProperty, false, BindingPriority.Template);
                context.PopParent();
                leftText.EndInit();

                Ellipse portEllipse = new Ellipse();
                portEllipse.BeginInit();
                grid.Children.Add(portEllipse);
                context.PushParent(portEllipse);
                portEllipse.Name = "PART_PortEllipse";
                context.AvaloniaNameScope.Register("PART_PortEllipse", portEllipse);
                portEllipse.SetValue<int>(Grid.ColumnProperty, 1, BindingPriority.Template);
                BindResource(portEllipse, Shape.FillProperty, "PortFillBrush");
                // This binding is kept in a variable because a converter must be attached before
                // it is provided to the ellipse.
                CompiledBindingExtension strokeBinding = PortBinding(XamlIlHelpers.sp());
                // The binding is pushed as parent so the static resource lookup treats it as the
                // owning object.
                context.PushParent(strokeBinding);
                context.ProvideTargetProperty = XamlIlHelpers.rh();
                // The static resource is resolved once, here; the cast below throws
                // InvalidCastException if it is not an IValueConverter.
                object converter = new StaticResourceExtension("TypeToColorConverter").ProvideValue(context);
                context.ProvideTargetProperty = null;
                strokeBinding.Converter = (IValueConverter)converter;
                context.PopParent();
                // The Stroke binding is provided only after the converter is set, so the provided
                // binding carries it.
                BindProvided(portEllipse, Shape.StrokeProperty, strokeBinding);
                // A 3-pixel stroke on a 12 by 12 ellipse leaves a 6-pixel-wide fill area inside.
                portEllipse.SetValue<double>(Shape.StrokeThicknessProperty, 3.0, BindingPriority.Template);
                portEllipse.SetValue<double>(Layoutable.WidthProperty, 12.0, BindingPriority.Template);
                portEllipse.SetValue<double>(Layoutable.HeightProperty, 12.0, BindingPriority.Template);
                context.PopParent();
                portEllipse.EndInit();

                TextBlock rightText = new TextBlock();
                rightText.BeginInit();
                grid.Children.Add(rightText);
                context.PushParent(rightText);
                // The right label mirrors the left one: left-aligned, 8-pixel left margin, hidden
                // and not hit-testable.
                rightText.SetValue<int>(Grid.ColumnProperty, 2, BindingPriority.Template);
                rightText.Name = "RightText";
                context.AvaloniaNameScope.Register("RightText", rightText);
                BindProvided(rightText, TextBlock.TextProperty, PortBinding(XamlIlHelpers.sr()));
                BindResource(rightText, TextBlock.ForegroundProperty, "PortForegroundBrush");
                rightText.SetValue<VerticalAlignment>(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                rightText.SetValue<double>(TextBlock.FontSizeProperty, 11.0, BindingPriority.Template);
                rightText.SetValue<HorizontalAlignment>(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Left, BindingPriority.Template);
                rightText.SetValue<Thickness>(Layoutable.MarginProperty, new Thickness(8.0, 0.0, 0.0, 0.0), BindingPriority.Template);
                rightText.SetValue<bool>(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                rightText.SetValue<bool>(Visual.IsVisibleProperty, false, BindingPriority.Template);
                context.PopParent();
                rightText.EndInit();

                // The value box takes column 3 at 80 by 20 with a 20-pixel left margin. Once
                // visible, it makes that Auto column 100 wide.
                Border border = new Border();
                border.BeginInit();
                grid.Children.Add(border);
                context.PushParent(border);
                border.SetValue<int>(Grid.ColumnProperty, 3, BindingPriority.Template);
                border.Name = "Border";
                context.AvaloniaNameScope.Register("Border", border);
                border.SetValue<double>(Layoutable.WidthProperty, 80.0, BindingPriority.Template);
                border.SetValue<double>(Layoutable.HeightProperty, 20.0, BindingPriority.Template);
                BindResource(border, Border.BackgroundProperty, "PortValueBackgroundBrush");
                BindResource(border, Border.BorderBrushProperty, "PortValueBorderBrush");
                border.SetValue<Thickness>(Border.BorderThicknessProperty, new Thickness(1.0, 1.0, 1.0, 1.0), BindingPriority.Template);
                border.SetValue<CornerRadius>(Border.CornerRadiusProperty, new CornerRadius(4.0, 4.0, 4.0, 4.0), BindingPriority.Template);
                border.SetValue<Thickness>(Layoutable.MarginProperty, new Thickness(20.0, 0.0, 0.0, 0.0), BindingPriority.Template);
                border.SetValue<bool>(InputElement.IsHitTestVisibleProperty, false, BindingPriority.Template);
                border.SetValue<bool>(Visual.IsVisibleProperty, false, BindingPriority.Template);

                TextBlock valueText = new TextBlock();
                valueText.BeginInit();
                // The value text is the border's single Child, so it is pushed and popped while
                // the border is still on the parent stack.
                border.Child = valueText;
                context.PushParent(valueText);
                BindProvided(valueText, TextBlock.TextProperty, PortBinding(XamlIlHelpers.su()));
                valueText.SetValue<HorizontalAlignment>(Layoutable.HorizontalAlignmentProperty, HorizontalAlignment.Center, BindingPriority.Template);
                valueText.SetValue<VerticalAlignment>(Layoutable.VerticalAlignmentProperty, VerticalAlignment.Center, BindingPriority.Template);
                valueText.SetValue<double>(TextBlock.FontSizeProperty, 11.0, BindingPriority.Template);
                BindResource(valueText, TextBlock.ForegroundProperty, "PortValueForegroundBrush");
                context.PopParent();
                valueText.EndInit();

                // The border is popped only after its child has been popped, keeping the parent
                // stack nested.
                context.PopParent();
                border.EndInit();

                context.PopParent();
                // The grid ends initialization last, so that happens after the whole subtree is
                // complete.
                grid.EndInit();
                return grid;
            }
        }

        internal partial class cf : IAvaloniaXamlIlXmlNamespaceInfoProvider
        {
            /// <summary>
            /// Maps an XML namespace string to a list of CLR namespace and assembly pairs.
            /// </summary>
            private IReadOnlyDictionary<string, IReadOnlyList<AvaloniaXamlIlXmlNamespaceInfo>> _xmlNamespaces;
            /// <summary>
            /// Public static field typed as the provider interface, shared across all callers.
            /// </summary>
            public static IAvaloniaXamlIlXmlNamespaceInfoProvider Singleton;

            /// <summary>
            /// Builds one entry from a CLR namespace and an assembly name; the other properties
            /// keep their defaults.
            /// </summary>
            private static AvaloniaXamlIlXmlNamespaceInfo CreateNamespaceInfo(string clrNamespace, string clrAssemblyName) =>
                new AvaloniaXamlIlXmlNamespaceInfo
                {
                    ClrNamespace = clrNamespace,
                    ClrAssemblyName = clrAssemblyName
                };
        }
    }
}
