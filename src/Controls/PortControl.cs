using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using NodeGraph.Editor.Models;

namespace NodeGraph.Editor.Controls
{
    /// <summary>
    /// Shows a port of a node: its ring, its name and, for an input, its value.
    /// </summary>
    public class PortControl : TemplatedControl
    {
        public static readonly StyledProperty<PortModel> PortProperty =
            AvaloniaProperty.Register<PortControl, PortModel>(nameof(Port));

        private TextBlock _leftText;
        private TextBlock _rightText;
        private Border _valueBox;

        public PortModel Port
        {
            get => GetValue(PortProperty);
            set => SetValue(PortProperty, value);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            _leftText = e.NameScope.Find<TextBlock>("LeftText");
            _rightText = e.NameScope.Find<TextBlock>("RightText");
            _valueBox = e.NameScope.Find<Border>("Border");
            ShowParts();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == PortProperty)
                ShowParts();
        }

        // The template hides the labels and the value box. An output sits on the node's right
        // edge with its name left of the ring; an input sits on the left edge with its name and
        // value box right of the ring. Local values outrank the template's.
        private void ShowParts()
        {
            if (_leftText == null)
                return;
            _leftText.IsVisible = Port is { IsInput: false };
            _rightText.IsVisible = _valueBox.IsVisible = Port is { IsInput: true };
        }
    }
}
