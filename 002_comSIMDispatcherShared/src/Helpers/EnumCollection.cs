/*
 * Builds a list of every value of twelve model enums each time an instance is created, so callers
 * can read them as ready-made lists. Enum.GetValues returns the values sorted by their underlying
 * numbers, and Cast plus ToList turns each result into its own typed List.
 */
using com.SIMDispatcher.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.SIMDispatcher.Shared.Helpers
{
    public class EnumCollection
    {
        public EnumCollection() 
        {
            CommandcenterCategories = Enum.GetValues(typeof(CommandcenterCategory)).Cast<CommandcenterCategory>().ToList();
            // Country, and Language below, are the only two that filter out the value equal to
            // zero, so whichever member has value zero is missing from those two lists. The other
            // ten lists keep every member.
            Countries = Enum.GetValues(typeof(Country)).Cast<Country>().Where(x => x != default).ToList();
            SessionAccesses = Enum.GetValues(typeof(SessionAccess)).Cast<SessionAccess>().ToList();
            UnitEquipments = Enum.GetValues(typeof(UnitEquipment)).Cast<UnitEquipment>().ToList();
            UserReportReasons = Enum.GetValues(typeof(UserReportReason)).Cast<UserReportReason>().ToList();
            CommandcenterOptions = Enum.GetValues(typeof(CommandcenterOption)).Cast<CommandcenterOption>().ToList();
            Languages = Enum.GetValues(typeof(Language)).Cast<Language>().Where(x => x != default).ToList();
            MissionCategories = Enum.GetValues(typeof(MissionCategory)).Cast<MissionCategory>().ToList();
            PoiCategories = Enum.GetValues(typeof(PoiCategory)).Cast<PoiCategory>().ToList();
            UnitCategories = Enum.GetValues(typeof(UnitCategory)).Cast<UnitCategory>().ToList();
            PoiHospitalDepartments = Enum.GetValues(typeof(PoiHospitalDepartment)).Cast<PoiHospitalDepartment>().ToList();
            StatuspageDisplayOptions = Enum.GetValues(typeof(StatuspageDisplayOption)).Cast<StatuspageDisplayOption>().ToList();
        }

        /// <summary>
        /// The properties are init-only, so an object initializer can replace any list after the
        /// constructor has filled it. The lists themselves stay mutable for whoever holds them.
        /// </summary>
        public List<CommandcenterCategory> CommandcenterCategories { get; init; }
        public List<Country> Countries { get; init; }
        public List<SessionAccess> SessionAccesses { get; init; }
        public List<UnitEquipment> UnitEquipments { get; init; }
        public List<UserReportReason> UserReportReasons { get; init; }
        public List<CommandcenterOption> CommandcenterOptions { get; init; }
        public List<Language> Languages { get; init; }
        public List<MissionCategory> MissionCategories { get; init; }
        public List<UnitCategory> UnitCategories { get; init; }
        public List<PoiCategory> PoiCategories { get; init; }
        public List<PoiHospitalDepartment> PoiHospitalDepartments { get; init; }
        public List<StatuspageDisplayOption> StatuspageDisplayOptions { get; init; }
    }
}
