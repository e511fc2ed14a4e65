using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace NodeGraph.Editor.Controls
{
    /// <summary>
    /// Converts a port's type to the brush of its ring. Each common type has its own colour;
    /// any other type, or none, gets the default.
    /// </summary>
    public class TypeToColorConverter : IValueConverter
    {
        private static readonly Dictionary<Type, IBrush> TypeBrushes = new Dictionary<Type, IBrush>
        {
            [typeof(bool)] = Brush.Parse("#E57373"),
            [typeof(int)] = Brush.Parse("#4FC3F7"),
            [typeof(float)] = Brush.Parse("#81C784"),
            [typeof(double)] = Brush.Parse("#AED581"),
            [typeof(string)] = Brush.Parse("#FFB74D")
        };

        private static readonly IBrush DefaultBrush = Brush.Parse("#9E9E9E");

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is Type type && TypeBrushes.TryGetValue(type, out IBrush brush) ? brush : DefaultBrush;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            throw new NotSupportedException();
    }
}
