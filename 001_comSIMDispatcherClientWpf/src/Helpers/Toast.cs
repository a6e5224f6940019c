/*
 * Shows a toast by resolving a ToastWindow from the shared service provider; the error flag is
 * passed to SetOptions inverted, and nothing happens if no window resolves.
 */
using com.SIMDispatcher.Client.Wpf.Factorys;
using com.SIMDispatcher.Client.Wpf.Windows.Global;
using Microsoft.Extensions.DependencyInjection;

namespace com.SIMDispatcher.Client.Wpf.Helpers;

internal static class Toast
{
    /// <summary>
    /// Shows a fixed German error toast saying the user is not logged in, and always returns true.
    /// </summary>
    internal static bool ShowNotLoggedIn()
    {
        Show("Du musst dafür angemeldet sein.", "Nicht eingeloggt", true);
        return true;
    }

    internal static void Show(string text, string title = "Information", bool error = false)
    {
        var window = ServiceProviderFactory.ServiceProvider?.GetService<ToastWindow>();
        window?.SetOptions(text, title, !error);
        window?.Show();
    }
}
