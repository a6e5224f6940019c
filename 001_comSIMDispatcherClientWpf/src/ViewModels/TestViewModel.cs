/*
 * Exposes a TestCommand whose handler has an empty body. The command is always executable because
 * it uses the base class's CanExecute.
 */
using com.SIMDispatcher.Shared.Services;
using System;
using System.Windows;
using System.Windows.Input;
using com.SIMDispatcher.Shared.Models;
using Syncfusion.Windows.Shared;

namespace com.SIMDispatcher.Client.Wpf.ViewModels;

public class TestViewModel : BaseViewModel
{
    private readonly LogonService logonService;

    public ICommand TestCommand { get; init; } = null!;

    public TestViewModel(LogonService logonService)
    {
        this.logonService = logonService;

        TestCommand = new DelegateCommand(Test, CanExecute);
    }
    
    private void Test(Object? obj)
    {

    }
}
