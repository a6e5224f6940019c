using System.Windows.Input;
using ReactiveUI.Fody.Helpers;
using ReactiveUI;
using System;
using System.Windows;
using System.Windows.Threading;

namespace com.SIMDispatcher.Client.Wpf.ViewModels;

/// <summary>
/// Base for view models. The [Reactive] properties raise change notifications through
/// ReactiveUI.Fody.
/// </summary>
public class BaseViewModel : ReactiveObject
{
    [Reactive] public bool ConnectionLost { get; set; }
    [Reactive] public bool IsFirstRun { get; set; }
    [Reactive] public bool IsProcessing { get; set; }
    [Reactive] public bool IsProcessingFailed { get; set; }
    public ICommand LostFocusCommand { get; init; } = null!;
    [Reactive] public string? ProcessingErrorText { get; set; }
    public ICommand RefreshCommand { get; init; } = null!;

    /// <summary>
    /// The shared command predicate always returns true, so commands built with it are always
    /// enabled.
    /// </summary>
    internal static bool CanExecute(Object? context)
    {
        return true;
    }

    /// <summary>
    /// Handler of RealmService.ConnectionStateChanged for the sim view models, named so that each
    /// removes it again in its Dispose.
    /// </summary>
    protected void RealmService_ConnectionStateChanged(object sender, Services.RealmService.ConnectionStateChangedEventArgs args)
    {
        ConnectionLost = args.IsDisconnected;
    }
}
