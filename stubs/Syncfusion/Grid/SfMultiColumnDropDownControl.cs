// Stand-in for Syncfusion's SfMultiColumnDropDownControl (Syncfusion WPF controls are not available
// here): an editable WPF ComboBox showing the DisplayMember of its items, which narrows its list to
// the items FilterRecord accepts for the typed text (SearchText) and raises SelectionChanged with
// the selected item. Its SelectedItem may be an object that is not in the list (it is then shown as
// text) and changes only by a pick or by its binding.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Syncfusion.UI.Xaml.Grid;

public class SfMultiColumnDropDownControl : ComboBox
{
    // A routed event of this name on this class, so that XAML (also on a derived class) attaches a
    // handler to it and not to ComboBox's SelectionChanged.
    public new static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged",
        RoutingStrategy.Direct, typeof(EventHandler<SelectionChangedEventArgs>), typeof(SfMultiColumnDropDownControl));

    public new static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object),
        typeof(SfMultiColumnDropDownControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (d, e) => ((SfMultiColumnDropDownControl)d).ShowSelectedItem(e.NewValue)));

    private ListCollectionView view;
    private bool showing;

    public SfMultiColumnDropDownControl()
    {
        IsEditable = true;
        IsTextSearchEnabled = false;
        AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnEditTextChanged));
    }

    public new event EventHandler<SelectionChangedEventArgs> SelectionChanged
    {
        add => AddHandler(SelectionChangedEvent, value);
        remove => RemoveHandler(SelectionChangedEvent, value);
    }

    public new object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

    public string DisplayMember
    {
        get => DisplayMemberPath;
        set
        {
            DisplayMemberPath = value;
            TextSearch.SetTextPath(this, value);
        }
    }

    public string ValueMember { get => SelectedValuePath; set => SelectedValuePath = value; }

    public string SearchText { get; private set; } = string.Empty;

    // Whether the item stays in the list for SearchText: by default, when its display text contains
    // SearchText, ignoring case.
    protected virtual bool FilterRecord(object item) =>
        DisplayText(item).Contains(SearchText, StringComparison.CurrentCultureIgnoreCase);

    protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
    {
        base.OnItemsSourceChanged(oldValue, newValue);
        if (newValue == null || newValue == view)
            return;
        // The filter works on a view of this control's own, not on the collection's shared one.
        view = new ListCollectionView(newValue as IList ?? newValue.Cast<object>().ToList())
        {
            Filter = item => SearchText.Length == 0 || FilterRecord(item)
        };
        SetCurrentValue(ItemsSourceProperty, view);
    }

    protected override void OnSelectionChanged(System.Windows.Controls.SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        if (showing || base.SelectedItem == null)
            return;
        SetCurrentValue(SelectedItemProperty, base.SelectedItem);
        RaiseEvent(new SelectionChangedEventArgs(SelectedItem) { RoutedEvent = SelectionChangedEvent });
    }

    private void ShowSelectedItem(object item)
    {
        showing = true;
        base.SelectedItem = item;
        if (base.SelectedItem == null)
            Text = item == null ? string.Empty : DisplayText(item);
        showing = false;
    }

    private void OnEditTextChanged(object sender, TextChangedEventArgs e)
    {
        // The text a selection puts into the box is not a search.
        var text = (e.OriginalSource as TextBox)?.Text ?? Text ?? string.Empty;
        if (view == null || (SelectedItem != null && text == DisplayText(SelectedItem)))
            return;
        SearchText = text;
        view.Refresh();
        if (e.OriginalSource is TextBox { IsKeyboardFocused: true } textBox)
        {
            IsDropDownOpen = true;
            textBox.Select(textBox.Text.Length, 0);
        }
    }

    private string DisplayText(object item)
    {
        var value = string.IsNullOrEmpty(DisplayMember) ? item : item?.GetType().GetProperty(DisplayMember)?.GetValue(item);
        return value?.ToString() ?? string.Empty;
    }
}
