using System;
using System.Windows;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Client.Wpf.ViewModels.Global;

namespace com.SIMDispatcher.Client.Wpf.Windows.Global;

/// <summary>
/// Represents the toast window.
/// </summary>
public partial class ToastWindow : Window
{
    #region Private
    
    private readonly ToastViewModel viewModel;
    private readonly SoundService soundService;
    
    #endregion
    
    #region CTROR
    
    /// <summary>
    /// Initializes a new instance of the <see cref="ToastWindow" /> class.
    /// </summary>
    /// <param name="viewModel">The view model of this view.</param>
    public ToastWindow(ToastViewModel viewModel, SoundService soundService)
    {
        DataContext = this.viewModel = viewModel;
        // Loaded is used because ActualWidth and ActualHeight are only known after layout.
        Loaded += ToastWindow_Loaded;
        this.soundService = soundService;

        InitializeComponent();
    }
    
    #endregion


    #region Actions

    /// <summary>
    /// Sets options for the window
    /// </summary>
    /// <param name="text">The text to show</param>
    /// <param name="title">The title to show</param>
    /// <param name="isInformation">Should this be the information style</param>
    public void SetOptions(string text, string title = "Information", bool isInformation = true)
    {
        viewModel.Text = text;
        viewModel.IsInformation = isInformation;
        viewModel.Title = title;
    }

    #endregion
        
    
    #region Events

    private void Close_OnClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
    
    private void CloseIcon_OnClick(object sender, MouseButtonEventArgs e)
    {
        Close();
    }

    private void FadeStoryboard_Completed(object sender, EventArgs e)
    {
        // The fade closes the toast only if the mouse never moved over it; after that it must be
        // closed by hand.
        if (!viewModel.ManualClose)
            Close();
    }

    private void Toast_OnMouseMove(object sender, MouseEventArgs e)
    {
        // Any mouse movement pins the toast open for good.
        viewModel.ManualClose = true;
    }

    private void ToastWindow_Loaded(object sender, RoutedEventArgs e)
    {
        // Position bottom right
        Left = SystemParameters.WorkArea.Width - ActualWidth - 50;
        // Places the toast 50 units from the bottom-right of the work area; e.g. a 1920-wide area
        // and a 300-wide toast gives Left 1570.
        Top = SystemParameters.WorkArea.Height - ActualHeight - 50;

        // The sound variant is chosen by the negated information flag.
        soundService.NotificationBubble(!viewModel.IsInformation);
    }

    #endregion
}
