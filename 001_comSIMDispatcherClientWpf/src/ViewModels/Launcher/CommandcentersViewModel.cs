/*
 * Backs the launcher's list of command centers. It filters by country, state, search text and two
 * flags, fetches results from the server a page at a time, and opens a window for an existing or
 * newly created command center. On login, the last saved filters are restored. Setting the country
 * that way reloads the state list, which picks a state and runs the load command. Each successful
 * load saves the current filters back to local settings. All commands share an IsProcessing flag,
 * so starting one while another is running does nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Factorys;
using com.SIMDispatcher.Client.Wpf.Helpers;
using com.SIMDispatcher.Client.Wpf.Views.Launcher;
using com.SIMDispatcher.Client.Wpf.Windows.Launcher;
using com.SIMDispatcher.Shared.Helpers;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using Microsoft.Extensions.DependencyInjection;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Windows.Shared;
using GARVAZA.Shared.Extensions;
using GARVAZA.Shared.Models;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Launcher
{
	public class CommandcentersViewModel : BaseViewModel
	{
		private readonly EnumCollection enumCollection;

		private readonly LogonService logonService;

		/// <summary>
		/// State id read from local settings and held until the next state list arrives, so that
		/// state can be selected; RefreshStates clears it after one use.
		/// </summary>
		private int? selectStateId;

		public PList<IndexCommandcenter> PlCommandcenters { get; init; } = new PList<IndexCommandcenter>();

		public ObservableCollection<AddressState> States { get; init; } = new ObservableCollection<AddressState>();

		public CommandcentersViewModel(LogonService logonService, CreateSessionView createSession)
		{
			this.logonService = logonService;
			CreateSessionView = createSession;
			logonService.LoggedIn += LogonService_LoggedInOut;
			logonService.LoggedOut += LogonService_LoggedInOut;
			enumCollection = new EnumCollection();
			RefreshCommand = new DelegateCommand(Refresh, CanExecute);
			LoadCommand = new DelegateCommand(Load, CanExecute);
			ToggleNewSessionPopupCommand = new DelegateCommand(ToggleNewSessionPopup, CanExecute);
			ShowCommandcenterCommand = new DelegateCommand(ShowCommandcenter, CanExecute);
			ToggleNewCommandcenterPopupCommand = new DelegateCommand(ToggleNewCommandcenterPopup, CanExecute);
			NewCommandcenterCommand = new DelegateCommand(NewCommandcenter, CanExecute);
			// WhenAnyValue also emits the current value on subscription, so RefreshStates runs
			// once here with no country and only clears States; every later country change reloads
			// the states and then the list.
			this.WhenAnyValue((CommandcentersViewModel x) => x.SelectedCountry).Subscribe(delegate
			{
				RefreshStates();
			});
			IsFirstRun = true;
		}

		public System.Collections.Generic.List<CommandcenterCategory> CommandcenterCategories => enumCollection.CommandcenterCategories;

		public System.Collections.Generic.List<Country> Countries => enumCollection.Countries;

		public CreateSessionView CreateSessionView { get; set; }

		[Reactive]
		public int CurrentPage { get; set; }

		[Reactive]
		public bool IsLoggedIn { get; set; }

		[Reactive]
		public bool ShowNewCommandcenterPopup { get; set; }

		public ICommand LoadCommand { get; set; }

		public ICommand ShowCommandcenterCommand { get; set; }

		[Reactive]
		public int MaxPage { get; set; }

		[Reactive]
		public bool OnlyAdmin { get; set; }

		[Reactive]
		public bool OnlyRecommended { get; set; }

		[Reactive]
		public int RequestPage { get; set; }

		[Reactive]
		public string SearchTerms { get; set; }

		[Reactive]
		public Country? SelectedCountry { get; set; }

		[Reactive]
		public AddressState SelectedState { get; set; }

		[Reactive]
		public bool ShowNewSessionPopup { get; set; }

		[Reactive]
		public bool ShowPagination { get; set; }

		public ICommand ToggleNewSessionPopupCommand { get; set; }

		public ICommand ToggleNewCommandcenterPopupCommand { get; set; }

		public ICommand NewCommandcenterCommand { get; set; }

		[Reactive]
		public Country? SelectedCountryNewCommandcenter { get; set; }

		[Reactive]
		public CommandcenterCategory? SelectedCategoryNewCommandcenter { get; set; }

		[Reactive]
		public string NameNewCommandcenter { get; set; }

		private async void NewCommandcenter(object obj)
		{
			// Guards against a second run while the post is awaited; the flag is reset in finally
			// on every path.
			if (IsProcessing)
			{
				return;
			}
			try
			{
				IsProcessing = true;
				// The return happens only when there is no user and ShowNotLoggedIn returns true.
				if (logonService.User == null && Toast.ShowNotLoggedIn())
				{
					return;
				}
				if (!SelectedCountryNewCommandcenter.HasValue || !SelectedCategoryNewCommandcenter.HasValue || string.IsNullOrWhiteSpace(NameNewCommandcenter))
				{
					Toast.Show("Bitte fülle alle Felder aus um fortzufahren.", "Fehler", error: true);
					return;
				}
				int val = await logonService.Bridge.CommandcenterPostAsync(SelectedCountryNewCommandcenter.Value, SelectedCategoryNewCommandcenter.Value, NameNewCommandcenter);
				// The form fields are cleared and the popup closed only after the post succeeds;
				// on an error they keep their values.
				SelectedCountryNewCommandcenter = null;
				SelectedCategoryNewCommandcenter = null;
				NameNewCommandcenter = "";
				ShowNewCommandcenterPopup = false;
				// GetService returns null when the window type is not registered, hence the
				// null-conditional calls; the id returned by the post goes to SetOptions, just as
				// ShowCommandcenter passes a clicked id.
				CommandcenterWindow window = ServiceProviderFactory.ServiceProvider.GetService<CommandcenterWindow>();
				window?.SetOptions(val);
				window?.Show();
			}
			catch (ClientError ex)
			{
				Toast.Show(ex.Message, "Fehler", error: true);
			}
			catch (Exception ex2)
			{
				logonService.HandleException(ex2);
			}
			finally
			{
				IsProcessing = false;
			}
		}

		private void ToggleNewCommandcenterPopup(object obj)
		{
			ShowNewCommandcenterPopup = !ShowNewCommandcenterPopup;
		}

		private void ShowCommandcenter(object obj)
		{
			try
			{
				CommandcenterWindow window = ServiceProviderFactory.ServiceProvider.GetService<CommandcenterWindow>();
				// The command parameter must be a boxed int; anything else throws
				// InvalidCastException, which lands in the general handler.
				window?.SetOptions((int)obj);
				window?.Show();
			}
			catch (ClientError ex)
			{
				Toast.Show(ex.Message, "Fehler", error: true);
			}
			catch (Exception ex2)
			{
				logonService.HandleException(ex2);
			}
		}

		private void LastFilterLoad()
		{
			// Keys match those written by LastFilterSave. Empty or missing values leave the
			// current property unchanged, while a stored value that does not parse throws from
			// Convert or Enum.Parse.
			SearchTerms = LocalSettings.Get("DispatchCentersSearchTerm");
			string text = LocalSettings.Get("DispatchCentersOnlyAdmin");
			if (!string.IsNullOrWhiteSpace(text))
			{
				OnlyAdmin = Convert.ToBoolean(text);
			}
			string text2 = LocalSettings.Get("DispatchCentersOnlyRecommended");
			if (!string.IsNullOrWhiteSpace(text2))
			{
				OnlyRecommended = Convert.ToBoolean(text2);
			}
			// The state id is stored before the country is set, because the country change starts
			// RefreshStates, which reads selectStateId to pick the state.
			string text3 = LocalSettings.Get("DispatchCentersState");
			if (!string.IsNullOrWhiteSpace(text3))
			{
				selectStateId = Convert.ToInt32(text3);
			}
			string text4 = LocalSettings.Get("DispatchCentersCountry");
			if (!string.IsNullOrWhiteSpace(text4))
			{
				SelectedCountry = Enum.Parse<Country>(text4);
			}
			// Germany is the fallback when no country was saved.
			if (!SelectedCountry.HasValue)
			{
				SelectedCountry = Country.Germany;
			}
		}

		private void LastFilterSave()
		{
			LocalSettings.AddOrUpdate("DispatchCentersSearchTerm", SearchTerms);
			// With no country or state selected these write null, which LastFilterLoad then skips.
			LocalSettings.AddOrUpdate("DispatchCentersCountry", SelectedCountry?.ToString());
			LocalSettings.AddOrUpdate("DispatchCentersState", SelectedState?.StateId.ToString());
			LocalSettings.AddOrUpdate("DispatchCentersOnlyAdmin", OnlyAdmin.ToString());
			LocalSettings.AddOrUpdate("DispatchCentersOnlyRecommended", OnlyRecommended.ToString());
		}

		private async void Load(object obj)
		{
			// Without a selected state nothing is requested, so the list stays as it was.
			if (IsProcessing || SelectedState == null)
			{
				return;
			}
			try
			{
				IsProcessing = true;
				if (obj == null)
				{
					RequestPage = 1;
				}
				else
				{
					// A null parameter restarts at page 1, "Next" steps forward, and any other
					// string steps back: from page 3, "Next" requests 4 and any other value
					// requests 2.
					RequestPage = (((string)obj).Equals("Next") ? (RequestPage + 1) : (RequestPage - 1));
				}
				PlCommandcenters.Update(await logonService.Bridge.CommandcenterIndexGetAsync(RequestPage, 0, SearchTerms, SelectedState?.StateName, OnlyRecommended, OnlyAdmin));
				CurrentPage = PlCommandcenters.CurrentPage;
				MaxPage = PlCommandcenters.Pages;
				// Pagination controls are shown only when the page has items.
				ShowPagination = PlCommandcenters.Items.Count > 0;
				// Filters are saved only after a successful request.
				LastFilterSave();
			}
			catch (ClientError ex)
			{
				Toast.Show(ex.Message, "Fehler", error: true);
			}
			catch (Exception ex2)
			{
				logonService.HandleException(ex2);
			}
			finally
			{
				IsProcessing = false;
			}
		}

		private void LogonService_LoggedInOut(object sender, EventArgs e)
		{
			// The update runs on the application dispatcher, so the bound properties and the
			// reload started by the restored country are set there.
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				IsLoggedIn = logonService.User != null;
				if (IsLoggedIn)
				{
					LastFilterLoad();
				}
			}));
		}

		private void Refresh(object obj)
		{
			if (IsProcessing)
			{
				return;
			}
			try
			{
				IsProcessing = true;
				if (IsFirstRun)
				{
					IsFirstRun = false;
				}
			}
			catch (ClientError)
			{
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

		private async void RefreshStates()
		{
			try
			{
				// States is emptied first, so an unset country leaves an empty list and no load.
				States.Clear();
				if (!SelectedCountry.HasValue)
				{
					return;
				}
				foreach (AddressState item in await logonService.Bridge.AddressStateGetAsync(SelectedCountry.Value))
				{
					States.Add(item);
				}
				if (selectStateId.HasValue)
				{
					// The saved id applies to the first load only, so a later change of country
					// selects that country's first state. If the saved id is not among this
					// country's states, such as one saved for another country, the first state is
					// selected too.
					SelectedState = States.FirstOrDefault((AddressState x) => x.StateId == selectStateId.Value) ?? States.FirstOrDefault();
					selectStateId = null;
				}
				else if (States.Count > 0)
				{
					// With no states the previous SelectedState stays as it was; Load skips its
					// request only when SelectedState is null.
					SelectedState = States.First();
				}
				// The command is fired without awaiting; if a load is already in progress, its
				// IsProcessing guard drops this one.
				LoadCommand.Execute(null);
			}
			catch (ClientError ex)
			{
				Toast.Show(ex.Message, "Fehler", error: true);
			}
			catch (Exception ex2)
			{
				logonService.HandleException(ex2);
			}
		}

		private void ToggleNewSessionPopup(object obj)
		{
			ShowNewSessionPopup = !ShowNewSessionPopup;
		}
	}
}
