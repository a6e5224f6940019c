/*
 * Builds status boards from the realm service's status pages and vehicles, and turns context-menu
 * actions on a vehicle into server calls or into local map and operation views. The boards are
 * built once, from the constructor, and appended to Statusmaps. Dispose detaches the
 * connection-state handler subscribed in the constructor and empties the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Client.Wpf.Services;
using com.SIMDispatcher.Shared.Models;
using com.SIMDispatcher.Shared.Services;
using MapControl;
using Location = MapControl.Location;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Syncfusion.Windows.Shared;
using GARVAZA.Shared.Extensions;

namespace com.SIMDispatcher.Client.Wpf.ViewModels.Sim
{
	public class StatusViewModel : BaseViewModel, IDisposable
	{
		private readonly RealmService realmService;
		public ObservableCollection<Statusmap> Statusmaps { get; set; } = new ObservableCollection<Statusmap>();

		public StatusViewModel(RealmService realmService, LogonService logonService)
		{
			LogonService = logonService;
			this.realmService = realmService;
			realmService.ConnectionStateChanged += RealmService_ConnectionStateChanged;
			HotkeyCommand = new DelegateCommand<object>(realmService.HotkeyHandler, CanExecute);
			CreateStatusmaps();
		}

		[Reactive]
		public bool AdvancedLayout { get; set; }

		public ICommand HotkeyCommand { get; init; }

		public LogonService LogonService { get; }

		public async Task ContextMenuClickAsync(Vehicle vehicle, string action)
		{
			try
			{
				// Actions starting with "FMS" carry a code after that prefix. "FMSJ", "FMSE" and
				// "FMSC" map to the three named unit calls, and a numeric code such as "FMS3" is
				// cast to UnitStatus 3 and patched. A code matching none of these does nothing.
				if (action.StartsWith("FMS"))
				{
					string action2 = action.GetAfter("FMS");
					if (action2.Equals("J"))
					{
						await realmService.Bridge.StatusSpeakpromptPatchAsync(vehicle.Unit.Id);
					}
					else if (action2.Equals("E"))
					{
						await realmService.Bridge.UnitAbortPostAsync(vehicle.Unit.Id);
					}
					else if (action2.Equals("C"))
					{
						await realmService.Bridge.UnitRepeatDispatchPostAsync(vehicle.Unit.Id);
					}
					else if (int.TryParse(action2, out var statusId))
					{
						await realmService.Bridge.StatusPatchAsync(vehicle.Unit.Id, (UnitStatus)statusId);
					}
				}
				else
				{
					string text = action;
					if (!(text == "Reset"))
					{
						if (!(text == "ShowOnMap"))
						{
							if (!(text == "ShowOperation"))
							{
								if (text == "RemoveFromSuggestion")
								{
									// The local flag is cleared before the hub is notified, so it
									// stays cleared even if the notify call throws.
									vehicle.InSuggestion = false;
									await realmService.SessionHubNotifyAboutUnitsInSuggestionAsync(new int[1] { vehicle.Unit.Id }, inSuggestion: false);
								}
							}
							else
							{
								realmService.ShowOperation(vehicle);
							}
						}
						else if (vehicle.Position?.Length == 2)
						{
							// Runs only when Position holds exactly two values, which are passed
							// in order to the Location constructor; a missing position is ignored.
							realmService.ShowOnMap(new Location(vehicle.Position[0], vehicle.Position[1]));
						}
					}
					else
					{
						await realmService.Bridge.UnitResetPostAsync(vehicle.Unit.Id);
					}
				}
			}
			catch (ClientError ex)
			{
				Helpers.Toast.Show(ex.Message, "Fehler", error: true);
			}
			catch (Exception ex2)
			{
				LogonService.HandleException(ex2);
			}
		}

		public void CreateStatusmaps()
		{
			try
			{
				// Any StatusStyle other than 1 selects the advanced layout.
				AdvancedLayout = LogonService.UserSettings.StatusStyle != 1;
				foreach (Statuspage statuspage in realmService.Statuspages)
				{
					Statusmap statusmap = new Statusmap
					{
						Name = statuspage.Name,
						Description = statuspage.Description,
						SortNumber = statuspage.SortNumber,
						DisplayOption = statuspage.DisplayOption
					};
					foreach (StatuspageUnit unit in statuspage.Units)
					{
						// A group is created the first time its name appears, and the list is
						// re-sorted by name each time. Names therefore stay unique and ordered,
						// and that uniqueness keeps the Single lookup below from throwing.
						if (!statusmap.Groups.Any((StatusmapGroup group) => @group.Name.Equals(unit.Group)))
						{
							statusmap.Groups.Add(new StatusmapGroup(unit.Group));
							statusmap.Groups = statusmap.Groups.OrderBy((StatusmapGroup x) => x.Name).ToList();
						}
						StatusmapGroup statusmapGroup = statusmap.Groups.Single((StatusmapGroup group) => @group.Name.Equals(unit.Group));
						// Units with no matching vehicle are skipped, which can leave a group
						// empty. Two vehicles with the same unit id make Single throw, ending the
						// build in the general handler before this statusmap is added.
						if (realmService.Vehicles.Any((Vehicle x) => x.Unit.Id == unit.UnitId))
						{
							statusmapGroup.Items.Add(new StatusmapGroupItem
							{
								Vehicle = realmService.Vehicles.Single((Vehicle x) => x.Unit.Id == unit.UnitId)
							});
						}
					}
					Statusmaps.Add(statusmap);
				}
			}
			catch (ClientError)
			{
			}
			catch (Exception ex)
			{
				LogonService.HandleException(ex);
			}
		}

		public void Dispose()
		{
			realmService.ConnectionStateChanged -= RealmService_ConnectionStateChanged;
			Statusmaps.Clear();
		}
	}
}
