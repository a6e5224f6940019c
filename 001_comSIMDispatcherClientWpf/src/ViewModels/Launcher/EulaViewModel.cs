/*
 * Shows the licence text and records the user's answer. Refresh fills Text from
 * Shared.Helpers.Eula. Accept stores a version number in LocalSettings and then raises
 * EulaAccepted, while Decline only raises EulaDeclined, leaving the caller to decide what happens
 * next.
 */
namespace com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

using System;
using System.Windows.Input;
using Helpers;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Services;
using Shared.Services;
using Syncfusion.Windows.Shared;

public class EulaViewModel : BaseViewModel
{
	private readonly LogonService logonService;
	private string _text;

	public EulaViewModel(LogonService logonService)
	{

		this.logonService = logonService;
		RefreshCommand = new DelegateCommand(Refresh, CanExecute);
		AcceptCommand = new DelegateCommand(Accept, CanExecute);
		DeclineCommand = new DelegateCommand(Decline, CanExecute);
	}

	[Reactive]
	public string Text
	{
		get => _text;
		set => this.RaiseAndSetIfChanged(ref _text, value);
	}

	public ICommand AcceptCommand { get; set; }
	public ICommand DeclineCommand { get; set; }

	public event EventHandler<EventArgs> EulaDeclined;
	public event EventHandler<EventArgs> EulaAccepted;

	private void Accept(object obj)
	{
		try
		{
			// Stored as its string form, here "2", under the key "EulaVersion".
			const int actuelEula = 2;
			LocalSettings.AddOrUpdate("EulaVersion", actuelEula.ToString());
			// Raised only after the setting was saved; if AddOrUpdate throws, listeners are not
			// notified.
			this.EulaAccepted?.Invoke(this, EventArgs.Empty);
		}
		catch (Exception ex)
		{
			logonService.HandleException(ex);
		}
	}

	private void Decline(object obj)
	{
		// Nothing is stored on decline, so no accepted version is recorded.
		this.EulaDeclined?.Invoke(this, EventArgs.Empty);
	}

	private void Refresh(object obj)
	{
		Text = Shared.Helpers.Eula.Get();
	}
}
