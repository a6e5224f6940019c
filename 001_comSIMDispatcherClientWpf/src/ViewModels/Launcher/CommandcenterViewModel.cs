/*
 * Backs the detail view of one command center. Refresh loads the center and its reviews through
 * logonService.Bridge, and from these the view lets the user post, delete and report reviews and
 * open the admin window or the community topic. CommandcenterId must be set before Refresh runs,
 * because the other review calls use the Id of the Commandcenter that Refresh loaded. After a post
 * or a delete, CommandcenterReviews is cleared and filled again from the server, so the list shows
 * server state rather than local edits. ClientError messages are shown as a toast, and any other
 * exception is passed to logonService.HandleException.
 */
namespace com.SIMDispatcher.Client.Wpf.ViewModels.Launcher;

using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Factorys;
using Helpers;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Services;
using Shared.Extensions;
using Shared.Models;
using Shared.Services;
using Syncfusion.Windows.Shared;
using Views.Launcher;
using Windows.Admin;
using Windows.Global;

public class CommandcenterViewModel : BaseViewModel
{
	private readonly LogonService logonService;

	private Commandcenter _commandcenter;

	private string _title;

	private string _addCommentText;

	private double _addCommentStars;

	private bool _isAdmin;

	public CreateSessionView CreateSessionView { get; }

	public ICommand SendReviewCommand { get; init; }
	public ICommand AdministrationCommand { get; init; }
	public ICommand ShowCommunityCommand { get; init; }
	public ICommand DeleteReviewCommand { get; init; }
	public ICommand ReportCommand { get; init; }

	public int CommandcenterId { get; set; }

	[Reactive]
	public Commandcenter Commandcenter
	{
		get => _commandcenter;
		set => this.RaiseAndSetIfChanged(ref _commandcenter, value);
	}

	/// <summary>
	/// Read from logonService on every access rather than cached, so it reflects the current login
	/// state.
	/// </summary>
	public User User => logonService.User;

	[Reactive]
	public string Title
	{
		get => _title;
		set => this.RaiseAndSetIfChanged(ref _title, value);
	}

	[Reactive]
	public string AddCommentText
	{
		get => _addCommentText;
		set => this.RaiseAndSetIfChanged(ref _addCommentText, value);
	}

	[Reactive]
	public double AddCommentStars
	{
		get => _addCommentStars;
		set => this.RaiseAndSetIfChanged(ref _addCommentStars, value);
	}

	[Reactive]
	public bool IsAdmin
	{
		get => _isAdmin;
		set => this.RaiseAndSetIfChanged(ref _isAdmin, value);
	}

	/// <summary>
	/// Bound list of reviews, rebuilt by Clear followed by Add on each reload and never edited item
	/// by item.
	/// </summary>
	public ObservableCollection<CommandcenterReview> CommandcenterReviews { get; init; } = new();


	/// <summary>
	/// The commands all share the base class CanExecute, and RefreshCommand is assigned to a
	/// property inherited from BaseViewModel.
	/// </summary>
	public CommandcenterViewModel(LogonService logonService, CreateSessionView createSessionView)
	{

		this.CreateSessionView = createSessionView;
		this.logonService = logonService;

		ShowCommunityCommand = new DelegateCommand<object>(ShowCommunity, CanExecute);
		AdministrationCommand = new DelegateCommand<object>(Administration, CanExecute);
		SendReviewCommand = new DelegateCommand<object>(SendReview, CanExecute);
		RefreshCommand = new DelegateCommand<object>(Refresh, CanExecute);
		DeleteReviewCommand = new DelegateCommand<object>(DeleteReview, CanExecute);
		ReportCommand = new DelegateCommand<object>(Report, CanExecute);
	}

	private void Report(object obj)
	{
		try
		{
			// Returns only when no user is logged in and ShowNotLoggedIn returns true; if it
			// returns false, execution continues with a null User.
			if (logonService.User == null && Toast.ShowNotLoggedIn()) return;
			// The command parameter must be a CommandcenterReview; any other type throws
			// InvalidCastException, which the general catch hands to HandleException.
			var review = (CommandcenterReview)obj;

			// GetService returns null when the window is not registered, and the null-conditional
			// calls then do nothing.
			var reportUserWindow = ServiceProviderFactory.ServiceProvider.GetService<ReportUserWindow>();
			reportUserWindow?.SetOptions(review.UserId, review.Username);
			reportUserWindow?.Show();
		}
		catch (ClientError clientError)
		{
			Toast.Show(clientError.Message, "Fehler", true);
		}
		catch (Exception ex)
		{
			logonService.HandleException(ex);
		}
	}

	private async void DeleteReview(object obj)
	{
		try
		{
			var review = (CommandcenterReview) obj;
			// Answering no returns before any server call, so nothing changes.
			if (!Dialog.ShowYesNo("Bewertung von der Leitstelle löschen", "Soll die Bewertung wirklich gelöscht werden? Der Vorgang kann nicht rückgängig gemacht werden."))
				return;

			await logonService.Bridge.CommandcenterReviewDeleteAsync(Commandcenter.Id, review.Id);
			// The list is cleared only after the delete succeeded; if the delete throws, the old
			// list stays visible.
			CommandcenterReviews.Clear();

			var reviews = await logonService.Bridge.CommandcenterReviewGetAsync(Commandcenter.Id);
			foreach (var item in reviews)
			{
				CommandcenterReviews.Add(item);
			}
		}
		catch (ClientError clientError)
		{
			Toast.Show(clientError.Message, "Fehler", true);
		}
		catch (Exception ex)
		{
			logonService.HandleException(ex);
		}
	}

	private async void SendReview(object obj)
	{
		// This check sits outside the try so that its early return skips the finally and leaves
		// the running call's IsProcessing flag set.
		if (IsProcessing) return;

		try
		{
			if (logonService.User == null && Toast.ShowNotLoggedIn()) return;

			IsProcessing = true;
			// Convert.ToInt32 rounds half to even, so 3.5 stars sends 4, 2.5 sends 2 and 4.4 sends
			// 4.
			await logonService.Bridge.CommandcenterReviewPostAsync(Commandcenter.Id, Convert.ToInt32(AddCommentStars), AddCommentText);

			// The inputs are reset only after the post succeeded; on an error the user keeps the
			// typed text and rating.
			AddCommentText = "";
			AddCommentStars = 0;
			CommandcenterReviews.Clear();

			var reviews = await logonService.Bridge.CommandcenterReviewGetAsync(Commandcenter.Id);
			foreach (var item in reviews)
			{
				CommandcenterReviews.Add(item);
			}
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

	private async void Administration(object obj)
	{
		if (IsProcessing) return;

		try
		{
			IsProcessing = true;
			var adminWindow = ServiceProviderFactory.ServiceProvider.GetService<AdminWindow>();
			// The admin window loads this center's data before it is shown.
			await adminWindow?.RefreshAsync(Commandcenter.Id);
			adminWindow?.Show();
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

	private void ShowCommunity(object obj)
	{
		// Without a topic id, nothing is opened.
		if (Commandcenter.DiscourseTopicId == null) return;
		var url = $"https://forums.community.example/t/{Commandcenter.DiscourseTopicId}";
		// UseShellExecute hands the URL to the operating system shell, which opens it in the
		// default browser.
		Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = url });
	}

	public async void Refresh(object obj)
	{
		// A busy view skips the refresh unless IsFirstRun is set, so the first load goes ahead
		// even while IsProcessing is true.
		if (IsProcessing && !IsFirstRun) return;

		try
		{
			IsProcessing = true;
			// The center is replaced first because Title, the review query and the admin check
			// below all read from it.
			Commandcenter = await logonService.Bridge.CommandcenterGetAsync(CommandcenterId);
			Title = Commandcenter.GetFullName();

			CommandcenterReviews.Clear();

			var reviews = await logonService.Bridge.CommandcenterReviewGetAsync(Commandcenter.Id);
			foreach (var item in reviews)
			{
				CommandcenterReviews.Add(item);
			}

			// Recomputed on every refresh: true only when a user is logged in and their username
			// is in ContributionUsers, otherwise false.
			if (logonService.User != null && Commandcenter.ContributionUsers.Contains(logonService.User.Username))
			{
				IsAdmin = true;
			}
			else
			{
				IsAdmin = false;
			}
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
