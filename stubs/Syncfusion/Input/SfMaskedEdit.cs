// Stand-in for Syncfusion's SfMaskedEdit and SfTextBoxExt (Syncfusion WPF controls are not
// available here): WPF TextBoxes. SfMaskedEdit keeps an object Value in step with its text; the
// stand-in enforces no mask, the text is taken as typed.
using System.Windows;
using System.Windows.Controls;

namespace Syncfusion.Windows.Controls.Input;

public class SfMaskedEdit : TextBox
{
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        nameof(Value), typeof(object), typeof(SfMaskedEdit),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (d, e) => d.SetCurrentValue(TextProperty, e.NewValue?.ToString() ?? string.Empty)));

    public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        base.OnTextChanged(e);
        // Text that only shows the value (null shows as empty) leaves the value as it is.
        if (Text != (Value?.ToString() ?? string.Empty))
            SetCurrentValue(ValueProperty, Text);
    }
}

public class SfTextBoxExt : TextBox
{
}
