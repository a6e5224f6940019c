/*
 * Holds one unit's configuration as a ReactiveUI object whose [Reactive] properties raise change
 * notifications when set, so bound views see edits. Two JSON-ignored properties are computed from
 * Category on every read and are never serialized: CategoryDisplay supplies the text that ToString
 * builds, and CommanderLevel ranks the category. Equipments and Dutyperiods are observable
 * collections, so adding or removing items also notifies, apart from replacing the whole
 * collection.
 */
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using com.SIMDispatcher.Shared.Extensions;

namespace com.SIMDispatcher.Shared.Models
{
    public class Unit : ReactiveObject
    {
        [Reactive]
        public int Id { get; set; }
        [Reactive]
        public int CommandcenterId { get; set; }
        [Reactive]
        public int PoiId { get; set; }
        [Reactive]
        public int RadiogroupId { get; set; }
        [Reactive]
        public int DoctorPoiId { get; set; }
        [Reactive]
        public bool StartWithSatus6 { get; set; }
        [Reactive]
        public UnitCategory Category { get; set; }
        [Reactive]
        public string? CategoryOverride { get; set; }
        [Reactive]
        public string Callsign { get; set; }
        [Reactive]
        public string? CallsignShort { get; set; }
        [Reactive]
        public string CallsignVerbal { get; set; }
        [Reactive]
        public string CallsignGps { get; set; }
        [Reactive]
        public bool IsFirstResponder { get; set; }
        [Reactive]
        public bool IsPrimaryUnit { get; set; }
        [Reactive]
        public int ExternalAvailablePercent { get; set; }
        [Reactive]
        public bool HasGps { get; set; }
        [Reactive]
        public UnitDispatchOption DispatchOption { get; set; }
        [Reactive]
        public UnitDoctorOption DoctorOption { get; set; }
        [Reactive]
        public UnitDutyOptions DutyOptions { get; set; }
        [Reactive]
        public ObservableCollection<UnitEquipment> Equipments { get; set; }
        [Reactive]
        public ObservableCollection<UnitDutyperiod> Dutyperiods { get; set; }
        [Reactive]
        public string? DispatchGroups { get; set; }

        /// <summary>
        /// Derived, so left out of JSON. A CategoryOverride that is not blank wins; otherwise the
        /// category's display description comes from the extension method. An override of only
        /// spaces falls back to the category.
        /// </summary>
        [JsonIgnore]
        public string CategoryDisplay
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(CategoryOverride))
                    return CategoryOverride;

                return Category.GetDisplayDescription();
            }
        }

        /// <summary>
        /// Maps Category to a level from 1 to 4, and any category not listed gets 0. KRBM, STBM and
        /// GEBM share level 2, and ELW1 gives 3.
        /// </summary>
        [JsonIgnore]
        public int CommanderLevel
        {
            get
            {
                switch (Category)
                {
                    case UnitCategory.KDOW: return 1;
                    case UnitCategory.KRBM:
                    case UnitCategory.STBM:
                    case UnitCategory.GEBM: return 2;
                    case UnitCategory.ELW1: return 3;
                    case UnitCategory.ELW2: return 4;
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// Puts the display category in parentheses after the callsign, so Callsign "X 1" with
        /// override "Y" gives "X 1 (Y)".
        /// </summary>
        public override string ToString()
        {
            return Callsign + " (" + CategoryDisplay + ")";
        }
    }
}
