/*
 * Shows modal task dialogs that all carry one fixed window caption, putting the caller's title in
 * the main instruction and the text in the content. Each method builds a TaskDialog, adds its
 * buttons, blocks on ShowDialog and then disposes it. The variants are a single OK button,
 * caller-supplied buttons, an OK dialog whose footer link opens a given URI, and a Yes/No question
 * reduced to a bool.
 */
using Ookii.Dialogs.Wpf;

namespace com.SIMDispatcher.Client.Wpf.Helpers;

internal static class Dialog
{
    /// <summary>
    /// Used as the window caption everywhere here, so the caller's title parameter never reaches
    /// the caption.
    /// </summary>
    private const string DialogWindowTitle = "SIM Dispatcher";
    internal static TaskDialogButton Show(string title, string text)
    {
        //New Info Dialog with existing ("OK") Button      
        using TaskDialog dlg = new TaskDialog();
        dlg.WindowTitle = DialogWindowTitle;
        dlg.MainInstruction = title;
        dlg.Content = text;
        dlg.Buttons.Add(new TaskDialogButton(ButtonType.Ok));

        // ShowDialog blocks until the dialog closes and returns the button the user chose.
        TaskDialogButton result = dlg.ShowDialog();
        return result;
    }

    internal static TaskDialogButton Show(string title, string text, params TaskDialogButton[] buttons)
    {
        using TaskDialog dlg = new TaskDialog();
        dlg.WindowTitle = DialogWindowTitle;
        dlg.MainInstruction = title;
        dlg.Content = text;

        // Buttons appear in the order the caller passes them, and the returned button is one of
        // these instances.
        foreach (TaskDialogButton btn in buttons)
        {
            dlg.Buttons.Add(btn);
        }

        TaskDialogButton result = dlg.ShowDialog();
        return result;
    }

    internal static void Show(string title, string text, string footer, string uri)
    {
        //New Info Dialog with existing ("OK") Button      
        using TaskDialog dlg = new()
        {
            WindowTitle = DialogWindowTitle,
            MainInstruction = title,
            Content = text,
            Footer = footer,
            FooterIcon = TaskDialogIcon.Information,
            EnableHyperlinks = true
        };

        // Any hyperlink clicked in the dialog opens the single uri argument, whatever the link's
        // own target is; UseShellExecute lets the shell choose the handler for it.
        dlg.HyperlinkClicked += (s, e) =>
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = uri, UseShellExecute = true });
        };

        dlg.Buttons.Add(new TaskDialogButton(ButtonType.Ok));
        dlg.ShowDialog();
    }

    internal static bool ShowYesNo(string title, string text)
    {
        TaskDialog dlg = new()
        {
            WindowTitle = DialogWindowTitle,
            MainInstruction = title,
            Content = text
        };

        // No is added before Yes, which fixes their order in the dialog.
        var btnNo = new TaskDialogButton(ButtonType.No);
        dlg.Buttons.Add(btnNo);

        var btnYes = new TaskDialogButton(ButtonType.Yes);
        dlg.Buttons.Add(btnYes);

        TaskDialogButton result = dlg.ShowDialog();
        // Only the Yes instance gives true; pressing No or any other way of closing gives false.
        var retVal = result.Equals(btnYes);
        dlg.Dispose();
        return retVal;
    }
}
