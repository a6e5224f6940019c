/*
 * Backend window that shows the RealmControl page once it is loaded and starts loading the message
 * of the day. Navigation drawer items switch pages by their Tag. A time picker sets the restart
 * time, and mouse wheel events over the log grid are passed on to its parent. Deleting a user and
 * setting a new password each run only after the user answers Yes in a confirmation dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Ookii.Dialogs.Wpf;
using Syncfusion.UI.Xaml.NavigationDrawer;
using Syncfusion.Windows.Controls.Input;
using com.SIMDispatcher.Client.Wpf.ViewModels.Backend;

namespace com.SIMDispatcher.Client.Wpf.Windows.Backend;
/// <summary>
/// Interaktionslogik für BackendWindow.xaml
/// </summary>
public partial class BackendWindow
{
    private readonly BackendViewModel viewModel;

    public BackendWindow(BackendViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;
        Loaded += OnLoaded;
        InitializeComponent();

    }
    
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        viewModel.ShowPage("RealmControl");
        // OnLoaded does not wait for this load to finish.
        viewModel.LoadMotdAsync();
    }

    private void SfNavigationDrawer_ItemClicked(object sender, NavigationItemClickedEventArgs e)
    {
        viewModel.ShowPage((string)((NavigationItemEventArgs)e).Item.Tag);
    }
    
    private void TpRealmControlRestartOn_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // A cleared picker gives no DateTime, and in that case the restart time is left unchanged.
        if (e.NewValue is not DateTime)
        {
            return;
        }
        
        // Only the picked hour and minute are kept, combined with today's date and zero seconds,
        // so picking 14:30 gives today at 14:30:00.
        viewModel.RealmControlRestartOn = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, ((DateTime)e.NewValue).Hour, ((DateTime)e.NewValue).Minute, 0);
    }

    private void DataGridLog_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
        // A wheel event that something else has already handled is left alone.
        if (e.Handled)
        {
            return;
        }

        // Handling the preview event keeps the grid from using the wheel itself. A new MouseWheel
        // event with the same delta is then raised on the parent, so scrolling over the grid moves
        // the containing element instead.
        e.Handled = true;
        var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
        {
            RoutedEvent = MouseWheelEvent,
            Source = sender
        };
        // If the logical parent is not a UIElement, the wheel input is dropped.
        var parent = ((System.Windows.Controls.Control)sender).Parent as UIElement;
        parent?.RaiseEvent(eventArg);
    }
    
    private void ButtonUserDelete_OnClick(object sender, RoutedEventArgs e)
    {
        using var dialog = new TaskDialog
        {
            WindowTitle = "Konto löschen",
            MainInstruction = "Soll das Konto wirklich gelöscht werden?",
            Content = "Dieser Vorgang kann nicht rückgängig gemacht werden.",
        };
        var buttonOk = new TaskDialogButton(ButtonType.Yes);
        dialog.Buttons.Add(buttonOk);
        dialog.Buttons.Add(new TaskDialogButton(ButtonType.No));
        var result = dialog.ShowDialog(this);
        // ShowDialog returns the button that was clicked. Comparing it to this Yes instance means
        // that No or closing the dialog does nothing.
        if (result == buttonOk)
        {
            viewModel.CommandDeleteUser.Execute(null);
        }
    }

    private void ButtonUserSetPassword_OnClick(object sender, RoutedEventArgs e)
    {
        using var dialog = new TaskDialog
        {
            WindowTitle = "Passwort festlegen",
            MainInstruction = "Soll das neue Password wirklich festgelegt werden?",
            Content = "Dieser Vorgang kann nicht rückgängig gemacht werden.",
        };
        var buttonOk = new TaskDialogButton(ButtonType.Yes);
        dialog.Buttons.Add(buttonOk);
        dialog.Buttons.Add(new TaskDialogButton(ButtonType.No));
        var result = dialog.ShowDialog(this);
        // As with account deletion, only the Yes button runs the command.
        if (result == buttonOk)
        {
            viewModel.CommandUserSetNewPassword.Execute(null);
        }
    }
}
