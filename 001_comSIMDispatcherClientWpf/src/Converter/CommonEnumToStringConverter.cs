/*
 * Turns enum values, and a few related objects, into display text for WPF bindings, and turns a
 * fixed set of mission-category labels back into MissionCategory. Convert first normalizes its
 * input: a Missionload is replaced by its Category, and a non-blank string is parsed into the enum
 * type passed as the converter parameter. The normalized value then runs through a chain of type
 * checks. The first match picks a per-enum switch over German literals or values from Loc, or a
 * GetDisplayDescription call. Anything unmatched ends in ToString, and ConvertBack handles only
 * MissionCategory.
 */
using com.SIMDispatcher.Client.Wpf.Models;
using com.SIMDispatcher.Shared;
using com.SIMDispatcher.Shared.Extensions;
using com.SIMDispatcher.Shared.Models;
using System;
using System.Globalization;
using System.Windows.Data;
using Microsoft.Extensions.DependencyInjection;

namespace com.SIMDispatcher.Client.Wpf.Converter;

/// <summary>
/// Holds no state, and the culture argument is never read in either direction.
/// </summary>
public class CommonEnumToStringConverter : IValueConverter {
	/// <summary>
	/// Works in two phases, normalization and then rendering, so a Missionload or parsed string is
	/// rendered by the same branch as the enum value it becomes.
	/// </summary>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
		// A null source shows as empty text rather than null.
		if (value == null) {
			return "";
		}

		// This is an exact type match, so a subclass of Missionload is not unwrapped. The Category
		// that replaces value is then rendered by whichever later branch matches its type.
		if (value.GetType() == typeof(Missionload)) {
			value = ((Missionload)value).Category;
		}

		// Parsing runs only for a non-blank string with a non-null parameter. A blank string, or a
		// string without a parameter, skips every enum branch and comes back unchanged from the
		// final ToString.
		if (value is string && !string.IsNullOrWhiteSpace((string)value) && parameter is not null) {
			// The parameter must be a Type, or this cast throws InvalidCastException. A Type not
			// listed below leaves value as a string.
			Type enumType = (Type)parameter;
			if (enumType == typeof(StatuspageDisplayOption)) {
				// Enum.Parse<T> is case-sensitive and accepts a member name or a numeric string.
				// It throws ArgumentException for text that matches neither, so a bound string
				// must be an exact member name or a number.
				value = Enum.Parse<StatuspageDisplayOption>((string)value);
			}
			else if (enumType == typeof(PoiCategory)) {
				value = Enum.Parse<PoiCategory>((string)value);
			}
			else if (enumType == typeof(UnitCategory)) {
				value = Enum.Parse<UnitCategory>((string)value);
			}
			else if (enumType == typeof(UnitDispatchOption)) {
				value = Enum.Parse<UnitDispatchOption>((string)value);
			}
			else if (enumType == typeof(UnitDutyOptions)) {
				value = Enum.Parse<UnitDutyOptions>((string)value);
			}
			else if (enumType == typeof(UnitDoctorOption)) {
				value = Enum.Parse<UnitDoctorOption>((string)value);
			}
			else if (enumType == typeof(DayOfWeek)) {
				// Example: value "Monday" with parameter typeof(DayOfWeek) becomes
				// DayOfWeek.Monday here, and the branch below then returns "Montag".
				value = Enum.Parse<DayOfWeek>((string)value);
			}
		}

		// Each branch returns at once, so the first matching type check decides the text.
		if (value is DayOfWeek) {
			return ((DayOfWeek)value) switch {
				DayOfWeek.Friday => "Freitag",
				DayOfWeek.Monday => "Montag",
				DayOfWeek.Saturday => "Samstag",
				DayOfWeek.Sunday => "Sonntag",
				DayOfWeek.Thursday => "Donnerstag",
				DayOfWeek.Tuesday => "Dienstag",
				DayOfWeek.Wednesday => "Mittwoch",
				_ => "",
			};
		}
		else if (value is LocationAccuracy) {
			// NotSet shows as empty text, the same as a value outside the listed members.
			return ((LocationAccuracy)(value)) switch {
				LocationAccuracy.NotSet => $"",
				LocationAccuracy.District => $"{Loc.CE_LOCATIONACCURACY_DISTRICT}",
				LocationAccuracy.Street => $"{Loc.CE_LOCATIONACCURACY_STREET}",
				LocationAccuracy.Housenumber => $"{Loc.CE_LOCATIONACCURACY_HOUSENUMBER}",
				LocationAccuracy.Object => $"{Loc.CE_LOCATIONACCURACY_OBJECT}",
				_ => $"",
			};
		}
		else if (value is UserReportReason) {
			return ((UserReportReason)value) switch {
				UserReportReason.SpamTrolling => "Spam / Trolling",
				UserReportReason.AdvertisingFraud => "Betrügerische Handlungen/Werbung",
				UserReportReason.IllegalActivities => "Illegale Aktivitäten",
				UserReportReason.Menace => "Drohungen",
				UserReportReason.Offense => "Beleidigung",
				UserReportReason.Other => "Anderes",
				_ => "",
			};
		}
		else if (value is RadiogroupTextCommandcenter) {
			// Text for this type comes from the GetDisplayDescription extension imported from
			// Shared.Extensions rather than from a switch here.
			return ((RadiogroupTextCommandcenter)value).GetDisplayDescription();
		}
		else if (value is UnitDutyOptions) {
			return ((UnitDutyOptions)(value)) switch {
				UnitDutyOptions.AlwaysOnDuty => $"{Loc.CE_UNITDUTYOPTIONS_ALWAYSONDUTY}",
				UnitDutyOptions.DuringNight => $"{Loc.CE_UNITDUTYOPTIONS_DURINGNIGHT}",
				UnitDutyOptions.DuringDay => $"{Loc.CE_UNITDUTYOPTIONS_DURINGDAY}",
				UnitDutyOptions.OnlyOnPeriods => $"{Loc.CE_UNITDUTYOPTIONS_ONLYONPERIODS}",
				_ => $"",
			};
		}
		else if (value is UnitDoctorOption) {
			return ((UnitDoctorOption)(value)) switch {
				UnitDoctorOption.PickUpAtPoi => $"{Loc.CE_UNITDOCTOROPTIONS_PICKUPATPOI}",
				UnitDoctorOption.NoDoctor => $"{Loc.CE_UNITDOCTOROPTIONS_NODOCTOR}",
				UnitDoctorOption.HasDoctor => $"{Loc.CE_UNITDOCTOROPTIONS_HASDOCTOR}",
				_ => $"",
			};
		}
		else if (value is UnitDispatchOption) {
			return ((UnitDispatchOption)(value)) switch {
				UnitDispatchOption.MaxDistance => $"{Loc.CE_UNITDISPATCHOPTIONS_MAXDISTANCE}",
				UnitDispatchOption.Exclude => $"{Loc.CE_UNITDISPATCHOPTIONS_EXCLUDE}",
				UnitDispatchOption.MinDistance => $"{Loc.CE_UNITDISPATCHOPTIONS_MINDISTANCE}",
				UnitDispatchOption.Normal => $"{Loc.CE_UNITDISPATCHOPTIONS_NORMAL}",
				_ => $"",
			};
		}
		else if (value is SessionAccess) {
			return ((SessionAccess)(value)) switch {
				SessionAccess.Private => "keiner kann beitreten (nur ich)",
				SessionAccess.Friends => "Freunde können beitreten",
				SessionAccess.Public => "jeder kann beitreten",
				_ => "",
			};
		}
		else if (value is CommandcenterOption) {
			return ((CommandcenterOption)value).GetDisplayDescription();
		}
		else if (value is MissionCategory) {
			return ((MissionCategory)value) switch {
				MissionCategory.AmbulanceRegular => $"{Loc.CE_MISSIONCATEGORY_AMBULANCEREGULAR}",
				MissionCategory.AmbulanceUrgent => $"{Loc.CE_MISSIONCATEGORY_AMBULANCEURGENT}",
				MissionCategory.AmbulanceUrgentWithDoctor => $"{Loc.CE_MISSIONCATEGORY_AMBULANCEURGENTWITHDOCTOR}",
				MissionCategory.FireAndRescue => $"{Loc.CE_MISSIONCATEGORY_FIREANDRESCUE}",
				MissionCategory.IcuTransfer => $"{Loc.CE_MISSIONCATEGORY_ICUTRANSFER}",
				_ => "",
			};
		}
		else if (value is SuggestedRessourceCategory) {
			return ((SuggestedRessourceCategory)value) switch {
				SuggestedRessourceCategory.AmbulanceRegular => $"{Loc.CE_UNITRESSOURCECATEGORY_AMBULANCEREGULAR}",
				SuggestedRessourceCategory.AmbulanceUrgent => $"{Loc.CE_UNITRESSOURCECATEGORY_AMBULANCEURGENT}",
				SuggestedRessourceCategory.Doctor => $"{Loc.CE_UNITRESSOURCECATEGORY_DOCTOR}",
				SuggestedRessourceCategory.Firetruck => $"{Loc.CE_UNITRESSOURCECATEGORY_FIRETRUCK}",
				_ => "",
			};
		}
		else if (value is NotificationCateory) {
			// Unlike the empty-text defaults above, an unlisted value here is printed through
			// interpolation of the boxed value. That gives its enum name, or its number when the
			// value is undefined.
			return ((NotificationCateory)value) switch {
				NotificationCateory.StatusChange => $"{Loc.CE_NOTIFICATIONCATEGORY_STATUSCHANGE}",
				NotificationCateory.SpeakingRequestUrgent => $"{Loc.CE_NOTIFICATIONCATEGORY_SPEAKREQUESTURGENT}",
				NotificationCateory.SpeakingRequest => $"{Loc.CE_NOTIFICATIONCATEGORY_SPEAKREQUEST}",
				NotificationCateory.DispatcherChanges => $"{Loc.CE_NOTIFICATIONCATEGORY_CCCHANGES}",
				NotificationCateory.FireAlertSystem => $"{Loc.CE_NOTIFICATIONCATEGORY_FIREALERTSYSTEM}",
				NotificationCateory.PickupReminder => $"{Loc.CE_NOTIFICATIONCATEGORY_PICKUPREMINDER}",
				NotificationCateory.Servermessage => $"{Loc.CE_NOTIFICATIONCATEGORY_SERVERMESSAGE}",
				NotificationCateory.Task => $"{Loc.CE_NOTIFICATIONCATEGORY_TASK}",
				NotificationCateory.Information => $"{Loc.CE_NOTIFICATIONCATEGORY_INFORMATION}",
				_ => $"{value}",
			};
		}
		else if (value is FriendState) {
			return ((FriendState)(value)) switch {
				FriendState.Online => "online",
				FriendState.Offline => "offline",
				FriendState.Game => "in einer Sitzung",
				_ => "",
			};
		}
		else if (value is StatuspageDisplayOption) {
			return ((StatuspageDisplayOption)(value)) switch {
				StatuspageDisplayOption.CallSign => $"{Loc.CE_STATUSPAGEDISPLAYOPTION_CALLSIGN}",
				StatuspageDisplayOption.CallSignShort => $"{Loc.CE_STATUSPAGEDISPLAYOPTION_CALLSIGNSHORT}",
				StatuspageDisplayOption.CallSignVerbal => $"{Loc.CE_STATUSPAGEDISPLAYOPTION_CALLSIGNVERBAL}",
				_ => "",
			};
		}
		else if (value is CommandcenterCategory) {
			return ((CommandcenterCategory)value).GetDisplayDescription();
		}
		else if (value is Country) {
			// France and UnitedStatesOfAmerica return fixed German text, while the other listed
			// countries read from Loc. Unlisted values print as their name or number.
			return ((Country)(value)) switch {
				Country.Germany => $"{Loc.CE_COUNTRY_GERMANY}",
				Country.Austria => $"{Loc.CE_COUNTRY_AUSTRIA}",
				Country.Switzerland => $"{Loc.CE_COUNTRY_SWITZERLAND}",
				Country.Netherlands => $"{Loc.CE_COUNTRY_NETHERLANDS}",
				Country.UnitedKingdom => $"{Loc.CE_COUNTRY_UNITEDKINGDOM}",
				Country.France => $"Frankreich",
				Country.UnitedStatesOfAmerica => $"Vereinigte Staaten von Amerika",
				_ => $"{value}",
			};
		}
		else if (value is SessionState) {
			// Each Loading state shows the item being loaded; for example, LoadingUnits gives
			// "Rettungsmittel".
			return ((SessionState)(value)) switch {
				SessionState.LoadingCommandcenter => $"Leitstelle",
				SessionState.Requested => $"Angefordert",
				SessionState.Ready => $"Bereit",
				SessionState.LoadingKeywords => $"Stichwörter",
				SessionState.LoadingMissionloads => $"Einsatzauslastung",
				SessionState.LoadingPois => $"Points of Interests",
				SessionState.LoadingRadiogroups => $"Digitalfunkgruppen",
				SessionState.LoadingStatuspages => $"Statusseiten",
				SessionState.Failed => $"Fehlgeschlagen",
				SessionState.LoadingUnits => "Rettungsmittel",
				_ => $"{value}",
			};
		}
		else if (value is Language) {
			return ((Language)(value)) switch {
				Language.de_AT => "Deutsch (Österreich)",
				Language.de_CH => "Deutsch (Schweiz)",
				Language.de_DE => "Deutsch (Deutschland)",
				_ => $"{value}",
			};
		}
		else if (value is MissionState) {
			return ((MissionState)value) switch {
				MissionState.Draft => "neu",
				MissionState.Internal => "intern",
				MissionState.InReview => "in Prüfung",
				MissionState.Public => "öffentlich",
				_ => $"{value}",
			};
		}
		else if (value is UnitEquipment) {
			return ((UnitEquipment)value) switch {
				UnitEquipment.GasWarning => $"{Loc.CE_UNITEQUIPMENT_GASWARNING}",
				UnitEquipment.SmallFastExtinguishing => $"{Loc.CE_UNITEQUIPMENT_SMALLFASTEXTINGUISHING}",
				UnitEquipment.RailroadKit => $"{Loc.CE_UNITEQUIPMENT_RAILROADKIT}",
				UnitEquipment.CutterSpreader => $"{Loc.CE_UNITEQUIPMENT_CUTTERSPREADER}",
				UnitEquipment.WatertankSmall => $"{Loc.CE_UNITEQUIPMENT_WATERTANKSMALL}",
				UnitEquipment.WatertankMedium => $"{Loc.CE_UNITEQUIPMENT_WATERTANKMEDIUM}",
				UnitEquipment.Lighting => $"{Loc.CE_UNITEQUIPMENT_LIGHTNING}",
				UnitEquipment.Boat => $"{Loc.CE_UNITEQUIPMENT_BOAT}",
				UnitEquipment.Ventilator => $"{Loc.CE_UNITEQUIPMENT_VENTILATOR}",
				UnitEquipment.IceRescue => $"{Loc.CE_UNITEQUIPMENT_ICERESCUE}",
				UnitEquipment.Waterpump => $"{Loc.CE_UNITEQUIPMENT_WATERPUMP}",
				UnitEquipment.AerialLadderTruck => $"{Loc.CE_UNITEQUIPMENT_AERIALLADDERTRUCK}",
				UnitEquipment.Chainsaw => $"{Loc.CE_UNITEQUIPMENT_CHAINSAW}",
				UnitEquipment.OilDamage => $"{Loc.CE_UNITEQUIPMENT_OILDAMAGE}",
				UnitEquipment.FoamExtinguishing => $"{Loc.CE_UNITEQUIPMENT_FOAMEXTINGUISHING}",
				UnitEquipment.BasketStretcher => $"{Loc.CE_UNITEQUIPMENT_BASKETSTRETCHER}",
				UnitEquipment.JumpCushion => $"{Loc.CE_UNITEQUIPMENT_JUMPCASHION}",
				UnitEquipment.DoorOpeningKit => $"{Loc.CE_UNITEQUIPMENT_DOOROPENINGKIT}",
				UnitEquipment.WaterDamage => $"{Loc.CE_UNITEQUIPMENT_WATERDAMAGE}",
				UnitEquipment.Commander => $"{Loc.CE_UNITEQUIPMENT_COMMANDER}",
				UnitEquipment.Command => $"{Loc.CE_UNITEQUIPMENT_COMMAND}",
				UnitEquipment.Engine => $"{Loc.CE_UNITEQUIPMENT_ENGINE}",
				UnitEquipment.Tanker => $"{Loc.CE_UNITEQUIPMENT_TANKER}",
				UnitEquipment.Ladder => $"{Loc.CE_UNITEQUIPMENT_LADDER}",
				_ => $"{value}",
			};
		}
		else if (value is UnitCategory) {
			return ((UnitCategory)value).GetDisplayDescription();
		}
		else if (value is OperationState) {
			return ((OperationState)(value)).GetDisplayDescription();
		}
		else if (value is PoiHospitalDepartment) {
			return ((PoiHospitalDepartment)(value)).GetDisplayDescription();
		}
		else if (value is PoiCategory) {
			return ((PoiCategory)value).GetDisplayDescription();
		}
		else {
			// This is the fallback for any other type and for strings not parsed above. For
			// example, "abc" with no parameter returns "abc".
			return value.ToString();
		}
	}
	/// <summary>
	/// Reverses only MissionCategory; every other targetType yields null.
	/// </summary>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
		if (targetType == typeof(MissionCategory)) {
			// The cast needs value to be a string or null. A null or unknown label falls to the
			// default arm and yields MissionCategory.Empty. A round trip works only when the text
			// Convert showed equals one of these literals exactly.
			return ((string)value) switch {
				"Krankentransport" => MissionCategory.AmbulanceRegular,
				"Rettungswagen" => MissionCategory.AmbulanceUrgent,
				"Rettungswagen (mit Notarztindikation)" => MissionCategory.AmbulanceUrgentWithDoctor,
				"Feuerwehr" => MissionCategory.FireAndRescue,
				"Intensivverlegung" => MissionCategory.IcuTransfer,
				_ => MissionCategory.Empty,
			};
		}

		return null;
	}
}
