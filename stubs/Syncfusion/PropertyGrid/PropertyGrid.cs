// Stand-in for Syncfusion's PropertyGrid and its editor types (Syncfusion WPF controls are not
// available here): a scrolling WPF StackPanel with one row per public writable property of
// SelectedObject, its name beside an editor. The editor is the ITypeEditor of the first
// CustomEditor for the property's type, else a check box (bool) or a text box.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace Syncfusion.Windows.PropertyGrid;

public interface ITypeEditor
{
    void Attach(PropertyViewItem property, PropertyItem info);
    object Create(PropertyInfo propertyInfo);
    object Create(PropertyDescriptor propertyDescriptor);
    void Detach(PropertyViewItem property);
    bool ShouldPropertyGridTryToHandleKeyDown(Key key);
}

public class CustomEditor
{
    public bool HasPropertyType { get; set; }
    public Type PropertyType { get; set; }
    public ITypeEditor Editor { get; set; }
}

public class CustomEditorCollection : ObservableCollection<CustomEditor>
{
}

// One row of the grid.
public class PropertyViewItem : ContentControl
{
}

// The property of one row; Value reads and writes it on the selected object, converting text.
public class PropertyItem : INotifyPropertyChanged
{
    private readonly object component;
    private readonly PropertyDescriptor descriptor;

    internal PropertyItem(object component, PropertyDescriptor descriptor)
    {
        this.component = component;
        this.descriptor = descriptor;
        descriptor.AddValueChanged(component, OnValueChanged);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public bool CanWrite => !descriptor.IsReadOnly;

    public object Value
    {
        get => descriptor.GetValue(component);
        set => descriptor.SetValue(component, value is string text && !descriptor.PropertyType.IsAssignableFrom(typeof(string))
            ? descriptor.Converter.ConvertFromInvariantString(text)
            : value);
    }

    internal void Release() => descriptor.RemoveValueChanged(component, OnValueChanged);

    private void OnValueChanged(object sender, EventArgs e) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
}

public class PropertyGrid : ScrollViewer
{
    public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
        nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
        new PropertyMetadata(null, (d, _) => ((PropertyGrid)d).Build()));

    public static readonly DependencyProperty CustomEditorCollectionProperty = DependencyProperty.Register(
        nameof(CustomEditorCollection), typeof(CustomEditorCollection), typeof(PropertyGrid),
        new PropertyMetadata(null, (d, _) => ((PropertyGrid)d).Build()));

    private readonly StackPanel rows = new();
    private readonly List<(PropertyViewItem Row, PropertyItem Item, ITypeEditor Editor)> shown = [];

    public PropertyGrid()
    {
        Grid.SetIsSharedSizeScope(rows, true);
        Content = rows;
        VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
    }

    public object SelectedObject { get => GetValue(SelectedObjectProperty); set => SetValue(SelectedObjectProperty, value); }

    public CustomEditorCollection CustomEditorCollection
    {
        get => (CustomEditorCollection)GetValue(CustomEditorCollectionProperty);
        set => SetValue(CustomEditorCollectionProperty, value);
    }

    private void Build()
    {
        foreach (var (row, item, editor) in shown)
        {
            editor?.Detach(row);
            item.Release();
        }
        shown.Clear();
        rows.Children.Clear();
        if (SelectedObject == null)
            return;

        foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(SelectedObject))
        {
            if (!descriptor.IsBrowsable || descriptor.IsReadOnly)
                continue;
            var item = new PropertyItem(SelectedObject, descriptor);
            // Editors are matched only on the exact property type, so a CustomEditor with
            // HasPropertyType false is never used in this stub, while Syncfusion's CustomEditor
            // can instead name the properties it edits.
            var editor = CustomEditorCollection?
                .FirstOrDefault(c => c.HasPropertyType && c.PropertyType == descriptor.PropertyType)?.Editor;
            var input = new ContentPresenter
            {
                Content = editor?.Create(descriptor) ?? DefaultEditor(item, descriptor.PropertyType)
            };
            Grid.SetColumn(input, 1);
            var label = new TextBlock { Text = descriptor.DisplayName, Margin = new Thickness(0, 0, 8, 0) };
            var row = new PropertyViewItem
            {
                Content = new Grid
                {
                    Margin = new Thickness(2),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto, SharedSizeGroup = "Name" },
                        new ColumnDefinition()
                    },
                    Children = { label, input }
                }
            };
            editor?.Attach(row, item);
            shown.Add((row, item, editor));
            rows.Children.Add(row);
        }
    }

    private static FrameworkElement DefaultEditor(PropertyItem item, Type type)
    {
        var binding = new Binding(nameof(PropertyItem.Value))
        {
            Source = item, Mode = BindingMode.TwoWay, ValidatesOnExceptions = true
        };
        FrameworkElement editor = type == typeof(bool) ? new CheckBox() : new TextBox();
        editor.SetBinding(editor is CheckBox ? ToggleButton.IsCheckedProperty : TextBox.TextProperty, binding);
        return editor;
    }
}
