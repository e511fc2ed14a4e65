/*
 * Fills the dictionary with the brushes, box shadows and the type-to-colour converter that the
 * control themes look up by key. It then adds the NodeControl and PortControl themes, keyed by
 * their control types.
 */
using Avalonia.Controls;
using Avalonia.Media;
using CompiledAvaloniaXaml;

namespace NodeGraph.Editor.Controls
{
    /// <summary>
    /// The NodeControl and PortControl themes with every resource that they look up. An
    /// application adds it to its resources:
    /// <c>Resources.MergedDictionaries.Add(new NodeGraphTheme());</c>
    /// </summary>
    public class NodeGraphTheme : ResourceDictionary
    {
        public NodeGraphTheme()
        {
            this["NodeBackgroundBrush"] = Brush.Parse("#2D2D30");
            this["NodeBorderBrush"] = Brush.Parse("#555555");
            this["NodeBorderHoverBrush"] = Brush.Parse("#9E9E9E");
            this["NodeBorderSelectedBrush"] = Brush.Parse("#FFC107");
            this["NodeExecutingBoxShadow"] = BoxShadows.Parse("0 0 12 3 #4FC3F7");
            this["NodeExceptionBoxShadow"] = BoxShadows.Parse("0 0 12 3 #E53935");
            this["BadgeExceptionBackgroundBrush"] = Brush.Parse("#E53935");
            this["PortForegroundBrush"] = Brush.Parse("#E0E0E0");
            this["PortFillBrush"] = Brush.Parse("#1E1E1E");
            this["PortValueBackgroundBrush"] = Brush.Parse("#1E1E1E");
            this["PortValueBorderBrush"] = Brush.Parse("#555555");
            this["PortValueForegroundBrush"] = Brush.Parse("#E0E0E0");
            this["TypeToColorConverter"] = new TypeToColorConverter();
            // The themes come last and take this dictionary as their root and parent, so their
            // resource lookups search the entries set above.
            AvaloniaResources.AddThemes(this);
        }
    }
}
