/*
 * Ranks notifications for a grid sort: SpeakingRequest notifications come before every other
 * category, and among the others a later CreatedOn sorts first. Two speaking requests, or
 * arguments that are not Notification, compare as equal. SortDirection is part of ISortDirection
 * and is not read by Compare.
 */
using System.ComponentModel;
using com.SIMDispatcher.Shared.Models;
using Syncfusion.Data;

namespace com.SIMDispatcher.Client.Wpf.Windows.Sim;

/// <summary>
/// Sorts notifications of the important category first, all others newest first
/// </summary>
public class NotificationCategoryComparer : IComparer<object>, ISortDirection
{
    public int Compare(object? x, object? y)
    {
        if (x is not Notification first) return 0;
        if (y is not Notification second) return 0;

        if (first.Category == NotificationCateory.SpeakingRequest && second.Category != NotificationCateory.SpeakingRequest)
            return -1;
        if (second.Category == NotificationCateory.SpeakingRequest && first.Category != NotificationCateory.SpeakingRequest)
            return 1;
        // For example, when neither is a speaking request, one created at 10:05 against one from
        // 10:00 returns -1, so the 10:05 notification is listed first.
        if (first.Category != NotificationCateory.SpeakingRequest && first.CreatedOn > second.CreatedOn)
            return -1;
        if (first.Category != NotificationCateory.SpeakingRequest && first.CreatedOn < second.CreatedOn)
            return 1;
        if (second.Category != NotificationCateory.SpeakingRequest && second.CreatedOn > first.CreatedOn)
            return 1;
        if (second.Category != NotificationCateory.SpeakingRequest && second.CreatedOn < first.CreatedOn)
            return -1;

        return 0;
    }

    public ListSortDirection SortDirection { get; set; }
}
