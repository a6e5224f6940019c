/*
 * Starts a new session for CommandcenterId through logonService.CreateNewSessionAsync. Quickstart
 * uses fixed values and the current time, and Start uses the user's ReduceMissionload and StartOn.
 * Both check IsProcessing first, so a second click during a pending request is ignored. Both
 * require a logged-in user.
 */
namespace com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

using System;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Services;
using Shared.Models;
using Shared.Services;
using Syncfusion.Windows.Shared;
using System.Windows.Input;
using System.Net.Http;
using Helpers;

public class CreateSessionViewModel : BaseViewModel
{
	private readonly LogonService logonService;

	private int _reduceMissionload;
	private DateTime? _startOn;

	public int CommandcenterId { get; set; }
	public ICommand QuickstartCommand { get; set; }
	
	[Reactive]
	public int ReduceMissionload
	{
		get => _reduceMissionload;
		set => this.RaiseAndSetIfChanged(ref _reduceMissionload, value);
	}

	public ICommand StartCommand { get; set; }
	
	[Reactive]
	public DateTime? StartOn
	{
		get => _startOn;
		set => this.RaiseAndSetIfChanged(ref _startOn, value);
	}

	public CreateSessionViewModel(LogonService logonService)
	{
		this.logonService = logonService;
		QuickstartCommand = new DelegateCommand(Quickstart, CanExecute);
		StartCommand = new DelegateCommand(Start, CanExecute);
	}

	private async void Quickstart(object obj)
	{
		if (IsProcessing) return;
		try
		{
			IsProcessing = true;

			// IsProcessing is already set here, but this return is inside the try, so the finally
			// still clears the flag.
			if (logonService.User == null && Toast.ShowNotLoggedIn()) return;

			// Quickstart passes a reduction of 0 and starts now, ignoring ReduceMissionload and
			// StartOn.
			await logonService.CreateNewSessionAsync(CommandcenterId, 1, 0, DateTime.Now);
		}
		catch (ClientError clientError)
		{
			Toast.Show(clientError.Message, "Fehler", true);
		}
		catch (Exception ex)
		{
			logonService.HandleException(ex);
		}
		finally
		{
			IsProcessing = false;
		}
	}

	private async void Start(object obj)
	{
		if (IsProcessing) return;
		try
		{
			IsProcessing = true;

			if (logonService.User == null && Toast.ShowNotLoggedIn()) return;

			// An empty StartOn falls back to the current local time.
			await logonService.CreateNewSessionAsync(CommandcenterId, 1, ReduceMissionload, StartOn ?? DateTime.Now);
		}
		catch (ClientError clientError)
		{
			Toast.Show(clientError.Message, "Fehler", true);
		}
		catch (Exception ex)
		{
			logonService.HandleException(ex);
		}
		finally
		{
			IsProcessing = false;
		}
	}
}
