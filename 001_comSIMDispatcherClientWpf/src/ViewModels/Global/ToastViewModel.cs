/*
 * Holds the text, title and two display flags of one toast as reactive properties for a bound
 * view.
 */
using System.Windows;
using System.Windows.Threading;
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Global;

public class ToastViewModel : BaseViewModel
{
    [Reactive] public string Text { get; set; }
    [Reactive] public string Title { get; set; }
    [Reactive] public bool IsInformation { get; set; }
    [Reactive] public bool ManualClose { get; set; }
}
