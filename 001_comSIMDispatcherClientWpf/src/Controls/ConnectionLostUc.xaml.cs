using System.Windows.Controls;

namespace com.SIMDispatcher.Client.Wpf.Controls
{
  /// <summary>
  /// Interaction logic for ConnectionLostUc.xaml
  /// </summary>
  public partial class ConnectionLostUc : UserControl
  {
    /// <summary>
    /// The control has no logic of its own; its content comes entirely from the XAML.
    /// </summary>
    public ConnectionLostUc()
    {
      InitializeComponent();
    }
  }
}
