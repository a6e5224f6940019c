/*
 * Code-behind for the general admin page that passes grid and list events to commands on the
 * shared AdminViewModel. It asks for confirmation before deleting the reviews or the command
 * center, since neither can be undone. It also checks a chosen banner image before uploading it.
 * The Delete key in the option, language and admin lists runs a matching remove command. The view
 * model becomes the data context before InitializeComponent, and LogonService handles errors from
 * the banner upload other than ClientError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Windows;
using System.Windows.Controls;
using com.SIMDispatcher.Client.Wpf.ViewModels.Admin;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;
using Syncfusion.Data.Extensions;
using Page = System.Windows.Controls.Page;

namespace com.SIMDispatcher.Client.Wpf.Views.Admin;

public partial class GeneralView : Page
{
    private readonly AdminViewModel viewModel;

    private readonly LogonService logonService;

    public GeneralView(AdminViewModel viewModel, LogonService logonService)
    {
        this.logonService = logonService;
        DataContext = this.viewModel = viewModel;
        InitializeComponent();
    }

    /// <summary>
    /// The selected row is cast directly to Address, so a row of any other type throws instead of
    /// being passed on.
    /// </summary>
    private void MccLocationSearch_OnSelectionChanged(object sender, Syncfusion.UI.Xaml.Grid.SelectionChangedEventArgs e)
    {
        viewModel.SetCommandcenterAddress((Address)e.SelectedItem);
    }

    private void ListBoxCommandcenterOptions_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.Key == System.Windows.Input.Key.Delete)
        {
            viewModel.CommandCommandcenterRemoveSelectedOption.Execute(null);
        }
    }

    private void SfDataGridAdmin_OnRecordDeleted(object sender, Syncfusion.UI.Xaml.Grid.RecordDeletedEventArgs e)
    {
        // Only a List<object> payload is handled; if Items has any other type, the method returns
        // without calling the command.
        if (!(e.Items is List<object> itemRecords)) { return; }

        // All deleted rows go to one command call, which removes them one after the other.
        viewModel.CommandAdminRemoveFriend.Execute(itemRecords);
    }

    private void ButtonRemoveRatings_OnClick(object sender, RoutedEventArgs e)
    {
        // The reviews are removed only when ShowDialog returns this same Yes button instance, so
        // Cancel or any other outcome leaves them untouched.
        using (var dialog = new TaskDialog())
        {
            dialog.WindowTitle = "Bewertungen löschen";
            dialog.MainInstruction = "Sollen alle Bewertungen wirklich gelöscht werden?";
            dialog.Content = "Dieser Vorgang kann nicht rückgängig gemacht werden.";

            var buttonConfirmation = new TaskDialogButton(ButtonType.Yes);
            dialog.Buttons.Add(buttonConfirmation);
            dialog.Buttons.Add(new TaskDialogButton(ButtonType.Cancel));
            var choice = dialog.ShowDialog();
            if (choice == buttonConfirmation)
            {
                viewModel.CommandRemoveReviews.Execute(null);
            }
        }
    }

    private void ButtonDeleteCommandcenter_OnClick(object sender, RoutedEventArgs e)
    {
        // Uses the same confirmation pattern as the review deletion: the delete command runs only
        // if the returned button is the Yes instance.
        using (var dialog = new TaskDialog())
        {
            dialog.WindowTitle = "Leitstelle löschen";
            dialog.MainInstruction = "Soll die gesamte Leitstelle wirklich gelöscht werden?";
            dialog.Content = "Dieser Vorgang kann nicht rückgängig gemacht werden.";

            var buttonConfirmation = new TaskDialogButton(ButtonType.Yes);
            dialog.Buttons.Add(buttonConfirmation);
            dialog.Buttons.Add(new TaskDialogButton(ButtonType.Cancel));
            var choice = dialog.ShowDialog();
            if (choice == buttonConfirmation)
                viewModel.CommandDeleteCommandcenter.Execute(null);
        }
    }

    private void ListBoxCommandcenterLanguages_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.Key == System.Windows.Input.Key.Delete)
        {
            viewModel.CommandCommandcenterRemoveSelectedLanguage.Execute(null);
        }
    }

    private void ListBoxCommandcenterAdmins_OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
        if (e.Key == System.Windows.Input.Key.Delete)
        {
            // Unlike the grid deletion, this passes one admin, the first selected entry, or null
            // when nothing is selected.
            viewModel.CommandAdminRemoveFriend.Execute(((System.Windows.Controls.ListBox)sender).SelectedItems.ToList<CommandcenterAdmin>()?.FirstOrDefault());
        }
    }

    /// <summary>
    /// The handler is async void, so it catches every exception itself: ClientError messages appear
    /// as an error toast and all other exceptions go to LogonService.HandleException.
    /// </summary>
    private async void SelectNewBanner_OnClick(object sender, RoutedEventArgs e)
    {
        try
        {
            var dlg = new OpenFileDialog
            {
                Filter = "Image Files (*.jpg;*.jpeg;*.png)|*.jpg;*.jpeg;*.png",
                Multiselect = false
            };
            // Cancelling the file dialog (result not true) ends the handler with no message.
            if (dlg.ShowDialog() != true) return;

            var imageBytes = await File.ReadAllBytesAsync(dlg.FileName);

            // 2_097_152 bytes is 2 × 1024 × 1024, i.e. 2 MiB. The raw file size is checked before
            // decoding, so a 3 MB PNG is refused without being loaded as an image.
            if (imageBytes.Length > 2_097_152)
            {
                Helpers.Toast.Show(Errorcode.FileToLarge.GetDisplayDescription(), "Fehler", error: true);
                return;
            }

            // The bytes are decoded only to read the pixel size; the upload uses the original file
            // bytes, not the decoded bitmap.
            var bitmap = new System.Windows.Media.Imaging.BitmapImage();
            bitmap.BeginInit();
            bitmap.StreamSource = new MemoryStream(imageBytes);
            bitmap.EndInit();

            // The size must match exactly: 1600×500 passes, but 3200×1000 is rejected even though
            // its aspect ratio is the same.
            int requiredWidth = 1600, requiredHeight = 500;
            if (!bitmap.PixelWidth.Equals(requiredWidth) ||
                !bitmap.PixelHeight.Equals(requiredHeight))
            {
                Helpers.Toast.Show(
                    $"Das Bild muss {requiredWidth} Pixel breit und {requiredHeight} Pixel hoch sein.",
                    "Fehler",
                    error: true);
                return;
            }

            // The unchanged file bytes go to the command as Base64, which is about a third larger
            // than the file.
            string base64 = Convert.ToBase64String(imageBytes);
            viewModel.CommandUpdateHeaderImage.Execute(base64);
        }
        catch (ClientError ex)
        {
            Helpers.Toast.Show(ex.Message, "Fehler", error: true);
        }
        catch (Exception ex)
        {
            logonService.HandleException(ex);
        }
    }
}
