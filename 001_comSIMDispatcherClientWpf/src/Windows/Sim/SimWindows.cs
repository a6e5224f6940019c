/*
 * Code-behind for four WPF windows: picking an operation, editing one, the session overview and
 * the phone. Each constructor sets its view model as DataContext, and the window turns control
 * events into view model or RealmService calls. View model events and collection changes flow back
 * to drive focus, scrolling and closing. The operation, overview and phone windows dispose their
 * view model when closed and drop the handlers they added. Control names used in the handlers
 * resolve only after InitializeComponent has run.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.ViewModels.Sim;
using com.SIMDispatcher.Shared.Models;
using DynamicData.Binding;
using Syncfusion.UI.Xaml.Grid;
using Syncfusion.Windows.Controls.Input;

namespace com.SIMDispatcher.Client.Wpf.Windows.Sim
{
    public partial class OperationSelectionWindow : Window
    {
        private readonly OperationSelectionViewModel viewModel;

        /// <summary>
        /// Set only by a row double-click just before the window closes, so callers read it after
        /// the window closes; it stays null if the window is closed another way.
        /// </summary>
        public Operation SelectedOperation { get; set; }

        public OperationSelectionWindow(OperationSelectionViewModel viewModel)
        {
            this.viewModel = viewModel;
            DataContext = this.viewModel = viewModel;
            InitializeComponent();
        }

        private void DgMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Yields null when no row is selected or the selected item is not an Operation.
            SelectedOperation = ((SfDataGrid)sender).SelectedItem as Operation;
            Close();
        }
    }

    public partial class OperationWindow : Window
    {
        /// <summary>
        /// Reused for every auto row-height query on the grid.
        /// </summary>
        private readonly GridRowSizingOptions gridRowResizingOptions;
        private readonly RealmService realmService;
        private readonly OperationViewModel viewModel;

        /// <summary>
        /// Receives the out value from GetAutoRowHeight; NaN until the first query.
        /// </summary>
        private double autoHeight;

        public OperationWindow(RealmService realmService, OperationViewModel viewModel)
        {
            this.gridRowResizingOptions = new GridRowSizingOptions();
            this.realmService = realmService;
            this.autoHeight = Double.NaN;

            DataContext = this.viewModel = viewModel;

            Closed += OperationWindow_Closed;

            InitializeComponent();

            // The initial-value flag pushes the current SelectedOperation at once, so the pickup
            // field is filled on open. This runs after InitializeComponent because the handler
            // writes to MaskedEditPickupOn.
            viewModel.WhenValueChanged(x => x.SelectedOperation, true)
                .Subscribe(SelectedOperationChanged);
            // The view model raises an element name, which is resolved in the XAML name scope and
            // then focused.
            viewModel.FocusRequested += (_, name) => ((UIElement)FindName(name)).Focus();
        }

        private void OperationWindow_OnKeyDown(object sender, KeyEventArgs e)
        {
            // "E" alone is the new-operation hotkey only outside text fields, so text fields get the letter.
            if (e.Key == Key.E && Keyboard.Modifiers == ModifierKeys.None && e.OriginalSource is not TextBoxBase)
                viewModel.HotkeyCommand.Execute("E");
        }


        private async void MaskedEditPickupOn_OnGotFocus(object sender, RoutedEventArgs e)
        {
            var input = (SfMaskedEdit)sender;
            if (viewModel.SelectedOperation == null) 
                return;

            // Only an empty pickup time is prefilled; an existing value is left for editing.
            if (viewModel.SelectedOperation.PickupOn == null)
            {
                // The prefill is the game date plus a space, e.g. "05.03.24 ", nine characters, so
                // Select(9, 0) puts the caret just after it, ready for the time.
                input.Value = $"{realmService.Gametime:dd.MM.yy} ";
                // The short delay puts off placing the caret until after this focus handler
                // returns.
                await Task.Delay(100);
                input.Select(9, 0);
            }
        }

        private async void MaskedEditPickupOn_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var input = (SfMaskedEdit)sender;

            if (viewModel.SelectedOperation == null || input == null)
                return;

            // Commas become dots, so "05,03,24 14,30" parses like "05.03.24 14.30". The exact
            // pattern still needs a colon in the time, as in "05.03.24 14:30". This is the same
            // pattern SelectedOperationChanged writes, so a shown value parses back unchanged.
            if (DateTime.TryParseExact(input.Value?.ToString().Replace(",", "."), "dd.MM.yy HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                await viewModel.ChangePickupOnAsync(date);
            }
            else
            {
                await viewModel.ChangePickupOnAsync(null);
                input.Value = null;
            }
        }

        private async void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            var menuItem = (MenuItem)sender;
            // The context menu's DataContext is the grid's record menu info, and its Record is the
            // clicked row.
            var menuInfo = (GridRecordContextMenuInfo) menuItem.DataContext;
            var operationRessource = (OperationRessource) menuInfo.Record;
            // The string CommandParameter from XAML tells the view model which action was chosen.
            var command = (string) menuItem.CommandParameter;

            await viewModel.ContextMenuClickAsync(operationRessource, command);
        }

        private void OperationWindow_Closed(object sender, EventArgs e)
        {
            viewModel.Dispose(); 
        }

        private void SelectedOperationChanged(Operation operation)
        {
            // A null operation or null pickup time clears the field.
            MaskedEditPickupOn.Value = operation?.PickupOn?.ToString(@"dd.MM.yy HH:mm");
        }

        private void SfDataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            // Negative row indexes are skipped.
            if (sender is not SfDataGrid dg || e.RowIndex < 0)
                return;

            // When the grid cannot compute an auto height, the event is left untouched and the
            // default height applies.
            if (dg.GridColumnSizer.GetAutoRowHeight(e.RowIndex, gridRowResizingOptions, out autoHeight, false))
            {
                // Only rows whose content is taller than 24 are resized, with 4 of padding: 40
                // becomes 44. A row measuring 20 keeps the default height.
                if (autoHeight > 24)
                {
                    e.Height = autoHeight + 4d;
                    e.Handled = true;
                }
                else
                {
                    e.Handled = false;
                }
            }
        }

        private async void SfDataGridSuggestion_KeyDown(object sender, KeyEventArgs e)
        {
            var dataGrid = (SfDataGrid) sender;
            if (dataGrid.SelectedItem == null) 
                return;

            // Space removes the selected suggestion; other keys do nothing.
            if (e.Key == Key.Space)
                await viewModel.RemoveSuggestedRessourceAsync((Models.SuggestedRessource)dataGrid.SelectedItem);
        }

        private void SfDataGridTasks_OnCellDoubleTapped(object sender, GridCellDoubleTappedEventArgs e)
        {
            var operationTask = (OperationTask)e.Record;
            if (operationTask == null) 
                return;

            // A double-tap toggles the task: a done task has DoneOn cleared, an open one is
            // stamped with the current game time, and then the change is saved.
            bool completed = operationTask.DoneOn != null;
            operationTask.DoneOn = completed ? null : realmService.Gametime;
            viewModel.CommandSave.Execute(null);
        }

        private void KeywordInput_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var sfTextBox = (SfTextBoxExt)sender;
            if (viewModel.SelectedOperation == null)
                return;

            // A case-insensitive name match against the realm keywords; text matching none gives
            // null, which clears that keyword slot.
            var keyword = realmService.Keywords.FirstOrDefault(x => x.Name.Equals(sfTextBox.Text, StringComparison.InvariantCultureIgnoreCase));

            // Tag holds the slot number 1 to 6 as a string and must parse as an integer. Any other
            // number changes nothing.
            switch (int.Parse((string)sfTextBox.Tag))
            {
                case 1: viewModel.SelectedOperation.Keyword1 = keyword; break;
                case 2: viewModel.SelectedOperation.Keyword2 = keyword; break;
                case 3: viewModel.SelectedOperation.Keyword3 = keyword; break;
                case 4: viewModel.SelectedOperation.Keyword4 = keyword; break;
                case 5: viewModel.SelectedOperation.Keyword5 = keyword; break;
                case 6: viewModel.SelectedOperation.Keyword6 = keyword; break;
            }
        }

        private void DataGridOperationLocation_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the location grid or the house number box both tell the view model the
            // location may have changed.
            viewModel.LocationChanged();
        }

        private void TextBoxLocationHouseNumber_OnLostFocus(object sender, RoutedEventArgs e)
        {
            viewModel.LocationChanged();
        }
    }

    /// <summary>
    /// Interaction logic for OverviewWindow.xaml
    /// </summary>
    public partial class OverviewWindow : Window
    {
        private readonly RealmService realmService;
        private readonly OverviewViewModel viewModel;

        public OverviewWindow(OverviewViewModel viewModel, RealmService realmService)
        {
            this.realmService = realmService;
            this.viewModel = viewModel;
            DataContext = this.viewModel = viewModel;
            Closing += OverviewWindow_Closing;
            Closed += OverviewWindow_Closed;

            viewModel.WindowsClosed += ViewModel_WindowsClosed;
            viewModel.IntercomMessages.CollectionChanged += IntercomMessages_CollectionChanged;
            // Gives the view model a reference back to this window.
            viewModel.OverviewWindow = this;
            // The refresh runs on Loaded, once the window's visual tree exists.
            Loaded += (_, _) => viewModel.RefreshCommand.Execute(null);

            InitializeComponent();
        }

        /// <summary>
        /// A depth-first search of the visual tree that returns the first descendant of type T, or
        /// null when there is none.
        /// </summary>
        private static T GetChildOfType<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            if (dependencyObject == null) return null;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                var child = VisualTreeHelper.GetChild(dependencyObject, i);
                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }

        private void IntercomMessages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Dispatcher.Invoke runs the scroll on the UI thread and waits for it, so the handler
            // also works when the collection changes on another thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Nothing happens while the list is missing or empty.
                if (LvMessages?.Items is not { Count: > 0 })
                    return;

                // The layout is updated first so the newest item is in the list's layout before
                // scrolling to the end and selecting it.
                LvMessages.UpdateLayout();
                var scrollViewer = GetChildOfType<ScrollViewer>(LvMessages);
                scrollViewer?.ScrollToBottom();
                LvMessages.SelectedIndex = LvMessages.Items.Count - 1;
                LvMessages.ScrollIntoView(LvMessages.SelectedItem);
            });
        }

        private void OverviewWindow_Closed(object sender, EventArgs e)
        {
            viewModel.IntercomMessages.CollectionChanged -= IntercomMessages_CollectionChanged;
            viewModel.WindowsClosed -= ViewModel_WindowsClosed;
            viewModel.Dispose();

            // Marks the local session as no longer active.
            LocalSettings.AddOrUpdate("SettingsKeyActiveSession", false);
        }

        private void OverviewWindow_Closing(object sender, CancelEventArgs e)
        {
            // The view model's closing logic may cancel the close through e.
            viewModel.Window_Closing(sender, e);
        }

        private async void TextBoxIntercomMessage_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // The focus pair tells the session hub when the user starts and stops writing an
            // intercom message.
            await realmService.SessionHubIntercomMessageWritingAsync(true);
        }

        private async void TextBoxIntercomMessage_OnLostFocus(object sender, RoutedEventArgs e)
        {
            await realmService.SessionHubIntercomMessageWritingAsync(false);
        }

        private void ViewModel_WindowsClosed(object sender, EventArgs e)
        {
            // The Closing handler is removed first, so the view model's closing logic does not run
            // again and this Close goes ahead.
            Closing -= OverviewWindow_Closing;
            Close();
        }
    }

    /// <summary>
    /// Interaction logic for PhoneWindow.xaml
    /// </summary>
    public partial class PhoneWindow : Window
    {
        private readonly RealmService realmService;
        private readonly PhoneViewModel viewModel;

        public PhoneWindow(RealmService realmService, PhoneViewModel viewModel)
        {
            this.realmService = realmService;
            this.viewModel = viewModel;
            DataContext = this.viewModel = viewModel;
            Closed += PhoneWindow_Closed;

            InitializeComponent();

            viewModel.Messages.CollectionChanged += Messages_CollectionChanged;
        }

        private void Messages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions scroll; removals, resets and moves leave the view where it is.
            if (e.Action != NotifyCollectionChangedAction.Add)
                return;

            // Keeps the newest message, the last item, in view.
            LvMessages.ScrollIntoView(LvMessages.Items[LvMessages.Items.Count - 1]);
        }

        private void PhoneWindow_Closed(object sender, EventArgs e)
        {
            viewModel.Messages.CollectionChanged -= Messages_CollectionChanged;
            viewModel.Dispose();
        }

        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            // The phone book search runs on Enter with the box's current text, not on each
            // keystroke.
            if (e.Key == Key.Enter)
                viewModel.PhoneBookSearchTextChanged(((TextBox)sender).Text);
        }

        private void ListViewPhoneBook_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var dglLogEntries = (ListView)sender;
            // A double-click on no entry, or on an item that is not a PhoneBookEntry, does
            // nothing.
            if (dglLogEntries.SelectedItem is not PhoneBookEntry entry)
                return;

            // Dials the entry's number through the bridge; the call is not awaited.
            realmService.Bridge.OutgoingCallDialPostAsync(entry.Number);
        }
    }
}
