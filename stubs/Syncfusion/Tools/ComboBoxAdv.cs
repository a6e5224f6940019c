// Stand-in for Syncfusion's ComboBoxAdv (Syncfusion WPF controls are not available here): the WPF
// ComboBox as it is.
using System.Windows.Controls;

namespace Syncfusion.Windows.Tools.Controls;

public class ComboBoxAdv : ComboBox
{
}
