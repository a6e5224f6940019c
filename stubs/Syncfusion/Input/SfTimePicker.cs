// Stand-in for Syncfusion's SfTimePicker (Syncfusion WPF controls are not available here): a WPF
// TextBox showing the time of its DateTime? Value as HH:mm; a time typed in is taken on Enter or
// when the box loses focus, and each change of Value raises ValueChanged.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syncfusion.Windows.Controls.Input;

public class SfTimePicker : TextBox
{
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        nameof(Value), typeof(DateTime?), typeof(SfTimePicker),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

    public event PropertyChangedCallback ValueChanged;

    public DateTime? Value { get => (DateTime?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
        if (e.Key == Key.Enter)
            TakeText();
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        base.OnLostKeyboardFocus(e);
        TakeText();
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var picker = (SfTimePicker)d;
        picker.ShowValue();
        picker.ValueChanged?.Invoke(d, e);
    }

    // A changed time of day keeps the date of the value (today's when there is none); text that is
    // no time is replaced by the current value.
    private void TakeText()
    {
        if (Text != Shown(Value) && TimeSpan.TryParse(Text, CultureInfo.CurrentCulture, out var time)
            && time.Ticks >= 0 && time.TotalDays < 1)
            SetCurrentValue(ValueProperty, (Value ?? DateTime.Today).Date + time);
        ShowValue();
    }

    private void ShowValue() => SetCurrentValue(TextProperty, Shown(Value));

    private static string Shown(DateTime? value) => value?.ToString("HH:mm", CultureInfo.CurrentCulture) ?? string.Empty;
}
