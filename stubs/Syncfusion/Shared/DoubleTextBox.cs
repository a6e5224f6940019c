// Stand-in for Syncfusion's DoubleTextBox (Syncfusion WPF controls are not available here): a WPF
// TextBox editing a double? Value, shown with NumberDecimalDigits decimals in the current culture.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Syncfusion.Windows.Shared;

public class DoubleTextBox : TextBox
{
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        nameof(Value), typeof(double?), typeof(DoubleTextBox),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (d, _) => ((DoubleTextBox)d).OnValueChanged()));

    private int numberDecimalDigits = 2;
    private bool valueFromText;

    public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

    public int NumberDecimalDigits
    {
        get => numberDecimalDigits;
        set
        {
            numberDecimalDigits = value;
            ShowValue();
        }
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        if (Text == Format(Value))
            return;
        // Text that is no number leaves the value as it is; an empty box means no value.
        const NumberStyles styles = NumberStyles.Float | NumberStyles.AllowThousands;
        double? value = string.IsNullOrWhiteSpace(Text) ? null
            : double.TryParse(Text, styles, CultureInfo.CurrentCulture, out var number) ? number : Value;
        valueFromText = true;
        SetCurrentValue(ValueProperty, value);
        valueFromText = false;
    }

    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
        base.OnLostKeyboardFocus(e);
        ShowValue();
    }

    private void OnValueChanged()
    {
        if (!valueFromText)
            ShowValue();
    }

    private void ShowValue() => SetCurrentValue(TextProperty, Format(Value));

    private string Format(double? value) =>
        value?.ToString("F" + NumberDecimalDigits, CultureInfo.CurrentCulture) ?? string.Empty;
}
