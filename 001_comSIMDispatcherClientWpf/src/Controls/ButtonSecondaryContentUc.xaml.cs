/*
 * Code-behind for the secondary button content control, with Icon and Text string dependency
 * properties that callers set or bind. The constructor does nothing beyond loading the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.SIMDispatcher.Client.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for ButtonSecondaryContentUc.xaml
    /// </summary>
    public partial class ButtonSecondaryContentUc : UserControl
    {
        /// <summary>
        /// Registered with no default or callback, so an unset Icon reads as null through the
        /// string cast.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(string), typeof(ButtonSecondaryContentUc));
        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ButtonSecondaryContentUc));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public ButtonSecondaryContentUc()
        {
            InitializeComponent();
        }
    }
}
