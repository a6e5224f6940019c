// Stand-in for Syncfusion's DelegateCommand and DelegateCommand<T> (Syncfusion WPF controls are
// not available here): an ICommand running an Action, enabled by a Predicate; WPF's
// CommandManager tells when to ask the predicate again.
using System.Windows.Input;

namespace Syncfusion.Windows.Shared;

public class DelegateCommand<T>(Action<T> execute, Predicate<T> canExecute) : ICommand
{
    public event EventHandler CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }

    public bool CanExecute(object parameter) => canExecute?.Invoke((T)parameter) ?? true;

    public void Execute(object parameter) => execute((T)parameter);
}

public class DelegateCommand(Action<object> execute, Predicate<object> canExecute)
    : DelegateCommand<object>(execute, canExecute)
{
}
