// Stand-in for Syncfusion's ColorPicker (Syncfusion WPF controls are not available here): a WPF
// ComboBox of the named colours of System.Windows.Media.Colors, each with a swatch. Choosing one
// sets Color; each change of Color raises ColorChanged (e.NewValue is the Color).
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Syncfusion.Windows.Tools.Controls;

public class ColorPicker : ComboBox
{
    public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
        nameof(Color), typeof(Color), typeof(ColorPicker),
        new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnColorChanged));

    public ColorPicker()
    {
        foreach (var property in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
            Items.Add(CreateItem(property.Name, (Color)property.GetValue(null)));
        SelectColor(Color);
    }

    public event PropertyChangedCallback ColorChanged;

    public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        if (SelectedItem is ComboBoxItem { Tag: Color color })
            SetCurrentValue(ColorProperty, color);
    }

    private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var picker = (ColorPicker)d;
        picker.SelectColor((Color)e.NewValue);
        picker.ColorChanged?.Invoke(d, e);
    }

    // A colour without a name is added to the list under its #AARRGGBB code.
    private void SelectColor(Color color)
    {
        var item = Items.OfType<ComboBoxItem>().FirstOrDefault(i => (Color)i.Tag == color);
        if (item == null)
            Items.Add(item = CreateItem(color.ToString(), color));
        SetCurrentValue(SelectedItemProperty, item);
    }

    private static ComboBoxItem CreateItem(string name, Color color)
    {
        var panel = new StackPanel { Orientation = Orientation.Horizontal };
        panel.Children.Add(new Border
        {
            Width = 14, Height = 14, Margin = new Thickness(0, 0, 6, 0),
            Background = new SolidColorBrush(color), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1)
        });
        panel.Children.Add(new TextBlock { Text = name });
        return new ComboBoxItem { Content = panel, Tag = color };
    }
}
