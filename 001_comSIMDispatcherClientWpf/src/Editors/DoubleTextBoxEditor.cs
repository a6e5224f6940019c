/*
 * Supplies a Syncfusion property-grid editor that shows a property as a borderless DoubleTextBox
 * with six decimal digits. Either Create overload builds the box and stores it in the field, and
 * Attach then binds that stored box to the item's Value. Create must therefore run before Attach,
 * and each Create replaces the previous box.
 */
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace com.SIMDispatcher.Client.Wpf.Editors
{
    public class DoubleTextBoxEditor : ITypeEditor
    {
        private DoubleTextBox doubleTextBox;

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            // Writable properties get a two-way binding. Read-only ones get a disabled box whose
            // binding uses the default mode. Both report exceptions and data errors as validation
            // errors.
            if (info.CanWrite)
            {
                Binding bind = new Binding("Value");
                bind.Mode = BindingMode.TwoWay;
                bind.Source = info;
                bind.ValidatesOnExceptions = true;
                bind.ValidatesOnDataErrors = true;
                BindingOperations.SetBinding(doubleTextBox, DoubleTextBox.ValueProperty, bind);
            }
            else
            {
                doubleTextBox.IsEnabled = false;
                Binding bind = new Binding("Value");
                bind.Source = info;
                bind.ValidatesOnExceptions = true;
                bind.ValidatesOnDataErrors = true;
                BindingOperations.SetBinding(doubleTextBox, DoubleTextBox.ValueProperty, bind);
            }
        }

        public bool ShouldPropertyGridTryToHandleKeyDown(Key key)
        {
            // Returning false leaves every key press to the text box instead of the grid.
            return false;
        }

        public object Create(PropertyInfo propertyInfo)
        {
            this.doubleTextBox = new DoubleTextBox { NumberDecimalDigits = 6, BorderThickness = new Thickness(0) };
            return doubleTextBox;
        }

        public void Detach(PropertyViewItem property)
        {

        }

        public object Create(PropertyDescriptor propertyDescriptor)
        {
            this.doubleTextBox = new DoubleTextBox { NumberDecimalDigits = 6, BorderThickness = new Thickness(0) };
            return doubleTextBox;
        }
    }
}
