/*
 * Sends a report about one user, with the logged-in user as reporter, a reason chosen from the
 * enum list and a free text. On success it shows a thank-you toast and raises Reported. On any
 * failure it shows the error message and raises nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Shared.Helpers;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Windows.Shared;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Global;

public class ReportUserViewModel : BaseViewModel
{
    private readonly EnumCollection enumCollection;
    private readonly LogonService logonService;
    /// <summary>
    /// Bound to Report through the base class CanExecute predicate.
    /// </summary>
    public ICommand ReportCommand { get; init; }

    public ReportUserViewModel(LogonService logonService)
    {
        this.logonService = logonService;
        enumCollection = new EnumCollection();
        ReportCommand = new DelegateCommand(Report, CanExecute);
    }

    /// <summary>
    /// Not reactive, so changing it raises no change notification, unlike the other inputs.
    /// </summary>
    public int ReportUserId { get; set; }

    [Reactive]
    public string ReportUsername { get; set; }

    [Reactive] 
    public UserReportReason SelectedReason { get; set; }
    
    [Reactive] 
    public string Text { get; set; }

    /// <summary>
    /// Each read returns the list held by this instance's own EnumCollection.
    /// </summary>
    public List<UserReportReason> UserReportReasons => enumCollection.UserReportReasons;
    public delegate void ReportedEventHandler(object sender, EventArgs e);
    public event ReportedEventHandler Reported;

    /// <summary>
    /// Async void: a failed report is shown as a toast and not rethrown.
    /// </summary>
    private async void Report(object obj)
    {
        try
        {
            // Reads logonService.User.Id at send time, so a logged-in user is needed when the
            // command runs.
            await logonService.Bridge.UserReportPostAsync(ReportUserId, logonService.User.Id, SelectedReason, Text);
            Toast.Show("Vielen Dank. Die Meldung wird überprüft.", "Information", false);
            // Raised only after the post and the toast have completed.
            Reported?.Invoke(this, EventArgs.Empty);
        }
        catch (ClientError error)
        {
            Toast.Show(error.Message, "Fehler", true);
        }
        catch (Exception e)
        {
            Toast.Show(logonService.HandleException(e).Message, "Fehler", true);
        }
    }
}
