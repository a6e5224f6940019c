/*
 * Keeps the radio message list scrolled to its newest entry. Each change to the message collection
 * is run on the UI dispatcher, where the list is laid out, scrolled to the bottom and has its last
 * item selected. Closing the window unsubscribes from the collection and disposes the view model.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.SIMDispatcher.Client.Wpf.ViewModels.Sim;

namespace com.SIMDispatcher.Client.Wpf.Windows.Sim;

/// <summary>
/// Represents the radio window.
/// </summary>
public partial class RadioWindow : Window
{
    private readonly RadioViewModel viewModel;

    /// <inheritdoc cref="RadioWindow" />
    public RadioWindow(RadioViewModel viewModel)
    {
        DataContext = this.viewModel = viewModel;

        viewModel.Messages.CollectionChanged += Messages_CollectionChanged;

        Closed += RadioWindow_Closed;

        InitializeComponent();
    }


    #region Helpers

    /// <summary>
    /// Searches depth first and returns the first descendant of type T, testing each child and then
    /// its subtree before moving to the next sibling. It returns null for a null root or when
    /// nothing matches.
    /// </summary>
    private static T? GetChildOfType<T>(DependencyObject? dependencyObject)
        where T : DependencyObject
    {
        if (dependencyObject is null) return null;

        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
        {
            var child = VisualTreeHelper.GetChild(dependencyObject, i);

            var result = (child as T) ?? GetChildOfType<T>(child);
            if (result is not null) return result;
        }

        return null;
    }

    #endregion


    #region Events

    private void Messages_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        Application.Current.Dispatcher.Invoke(() =>
        {
            // The subscription is made before InitializeComponent, so the named list may still be
            // null. An empty list has no last item to select.
            if (LvMessages?.Items is null or { Count: 0 })
                return;

            // The layout is updated first so the newly added item is measured before the scroll.
            LvMessages.UpdateLayout();

            var scrollViewer = GetChildOfType<ScrollViewer>(LvMessages);
            scrollViewer?.ScrollToBottom();


            LvMessages.SelectedIndex = LvMessages.Items.Count - 1;
            LvMessages.ScrollIntoView(LvMessages.SelectedItem);
        });
    }

    private void RadioWindow_Closed(object? sender, EventArgs e)
    {
        viewModel.Messages.CollectionChanged -= Messages_CollectionChanged;
        viewModel.Dispose();
    }

    #endregion
}
