using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class UnitExtensions{
    #region Duty periods

    /// <summary>
    /// True only when a duty period covers the given game time, including a shift that started the
    /// previous day.
    /// </summary>
    public static bool HasApplicableDutyperiodForGametime(this Unit unit, DateTime currentGametime)
    {
        return unit.CurrentDutyPeriod(currentGametime) != null;
    }


    public static bool IsHelicopter(this Unit unit)
    {
        return unit.Category is UnitCategory.ITH or UnitCategory.RTH;
    }

    /// <summary>
    /// Helicopters count as patient transport here, while some doctor units do not.
    /// </summary>
    public static bool CanTransportPatient(this Unit unit)
    {
        return unit.Category switch
        {
            UnitCategory.ITH or UnitCategory.KTW or UnitCategory.MZF or UnitCategory.RTH or UnitCategory.RTW or UnitCategory.SRTW or UnitCategory.NAW => true,
            _ => false
        };
    }

    /// <summary>
    /// Returns the first start of a period of today strictly after the current hour and minute, in
    /// list order, so an earlier-listed later period wins over a later-listed earlier one; any
    /// exception yields null.
    /// </summary>
    public static DateTime? GametimeUpcomingStartOfShift(this Unit unit, DateTime currentGametime)
    {
        try
        {
            var dutyperiods = unit.DutyperiodsFromDayOfWeek(currentGametime.DayOfWeek);
            if (dutyperiods == null) return null;
            foreach (var d in dutyperiods)
            {
                // A start equal to the current minute does not count as upcoming. The previous
                // day's overnight periods in the list start on no time today.
                if (d.Day == currentGametime.DayOfWeek && (d.HourStart > currentGametime.Hour || (d.HourStart == currentGametime.Hour && d.MinuteStart > currentGametime.Minute)))
                {
                    return new DateTime(currentGametime.Year, currentGametime.Month, currentGametime.Day, d.HourStart,
                        d.MinuteStart, 0);
                }
            }

            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// The end is placed on the current date, or on the next one for a period that started today
    /// and ends after midnight.
    /// </summary>
    public static DateTime? GametimeUpcomingEndOfShift(this Unit unit, DateTime currentGametime)
    {
        try
        {
            var dutyperiod = unit.CurrentDutyPeriod(currentGametime);
            if (dutyperiod == null) return null;
            var end = new DateTime(currentGametime.Year, currentGametime.Month, currentGametime.Day, dutyperiod.HourEnd,
                dutyperiod.MinuteEnd, 0);
            return dutyperiod.Day == currentGametime.DayOfWeek && CrossesMidnight(dutyperiod) ? end.AddDays(1) : end;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// DateTime.MinValue is treated as no game time and yields no period.
    /// </summary>
    public static UnitDutyperiod? CurrentDutyPeriod(this Unit unit, DateTime gametime)
    {
        if (gametime == DateTime.MinValue) return null;

        var dutyperiods = unit.DutyperiodsFromDayOfWeek(gametime.DayOfWeek);

        if (dutyperiods.Count < 1) return null;

        // standard duty period
        foreach (var dutyperiod in dutyperiods)
        {
            // Only periods that start today; the previous day's overnight periods are checked
            // below.
            if (dutyperiod.Day != gametime.DayOfWeek) continue;

            // Start bounds are exclusive: a period starting exactly at the current minute is not
            // yet current. A period that ends after midnight lasts to the end of today.
            if (dutyperiod.HourStart < gametime.Hour)
            {
                if (dutyperiod.HourEnd > gametime.Hour || CrossesMidnight(dutyperiod))
                    return dutyperiod;
                if (dutyperiod.HourEnd == gametime.Hour && dutyperiod.MinuteEnd > gametime.Minute)
                    return dutyperiod;
            }

            if (dutyperiod.HourStart == gametime.Hour && dutyperiod.MinuteStart < gametime.Minute)
                return dutyperiod;
        }

        // duty period with gametime between 00:00 and period end time
        foreach (var dutyperiod in dutyperiods)
        {
            var previousDayOfWeek = gametime.AddDays(-1).DayOfWeek;
            if (dutyperiod.Day == previousDayOfWeek)
            {
                if (dutyperiod.HourEnd > gametime.Hour)
                    return dutyperiod;
                if (dutyperiod.HourEnd == gametime.Hour && dutyperiod.MinuteEnd > gametime.Minute)
                    return dutyperiod;
            }
        }

        return null;
    }

    /// <summary>
    /// Normalizes end hour 24 to 0 on the unit's own periods before filtering, so this call mutates
    /// the unit.
    /// </summary>
    public static List<UnitDutyperiod> DutyperiodsFromDayOfWeek(this Unit unit, DayOfWeek day)
    {
        FixDutyperiodEndOn24(unit);

        var dutyperiods = new List<UnitDutyperiod>();

        // A null period list gives an empty list, never null.
        if (unit.Dutyperiods == null) return dutyperiods;

        // primary check for dayOfWeek
        foreach (var dutyperiod in unit.Dutyperiods)
        {
            if (dutyperiod.Day == day)
            {
                dutyperiods.Add(dutyperiod);
            }
        }

        // secondary check only for duty period end times after 00:00.
        // Keep in mind: Day is the day the duty period starts, so when the dutyperiod time crosses 00:00,
        // the next day should be also included
        foreach (var dutyperiod in unit.Dutyperiods)
        {
            if (CrossesMidnight(dutyperiod))
            {
                // Adds the previous day's overnight periods; the list can therefore hold periods
                // from two days.
                switch (day)
                {
                    case DayOfWeek.Friday:
                        if (dutyperiod.Day == DayOfWeek.Thursday)
                            dutyperiods.Add(dutyperiod);
                        break;
                    case DayOfWeek.Monday:
                        if (dutyperiod.Day == DayOfWeek.Sunday)
                            dutyperiods.Add(dutyperiod);
                        break;
                    case DayOfWeek.Saturday:
                        if (dutyperiod.Day == DayOfWeek.Friday)
                            dutyperiods.Add(dutyperiod);
                        break;
                    case DayOfWeek.Sunday:
                        if (dutyperiod.Day == DayOfWeek.Saturday)
                            dutyperiods.Add(dutyperiod);
                        break;
                    case DayOfWeek.Thursday:
                        if (dutyperiod.Day == DayOfWeek.Wednesday)
                            dutyperiods.Add(dutyperiod);
                        break;
                    case DayOfWeek.Tuesday:
                        if (dutyperiod.Day == DayOfWeek.Monday)
                            dutyperiods.Add(dutyperiod);
                        break;
                    case DayOfWeek.Wednesday:
                        if (dutyperiod.Day == DayOfWeek.Tuesday)
                            dutyperiods.Add(dutyperiod);
                        break;
                }
            }
        }

        return dutyperiods;
    }

    /// <summary>
    /// An end at or before the start hour marks a period that crosses midnight, such as 20 to 6 or
    /// an end of 24 normalized to 0.
    /// </summary>
    private static bool CrossesMidnight(UnitDutyperiod dutyperiod)
    {
        return dutyperiod.HourEnd <= dutyperiod.HourStart;
    }

    /// <summary>
    /// An end hour of 24 is mapped to 0 so midnight ends compare as crossing into the next day.
    /// </summary>
    private static void FixDutyperiodEndOn24(Unit unit)
    {
        if (unit.Dutyperiods == null) return;
        foreach (var d in unit.Dutyperiods)
        {
            if (d.HourEnd == 24) d.HourEnd = 0;
        }
    }

    #endregion


    /// <summary>
    /// Excludes KTW, which only counts as a regular ambulance.
    /// </summary>
    public static bool IsAmbulance(this Unit unit)
    {
        switch(unit.Category)
        {
            case UnitCategory.MZF:
            case UnitCategory.RTW:
            case UnitCategory.SRTW:
            case UnitCategory.NAW:
                return true;
            default:
                return false;
        }
    }


    public static bool IsAmbulanceRegular(this Unit unit)
    {
        return unit.Category switch
        {
            UnitCategory.KTW or UnitCategory.MZF => true,
            _ => false
        };
    }


    public static bool IsFirefighter(this Unit unit)
    {
        switch(unit.Category)
        {
			case UnitCategory.DLK:
			case UnitCategory.ELW1:
			case UnitCategory.ELW2:
			case UnitCategory.GWG:
			case UnitCategory.GWL:
			case UnitCategory.GWDEKON:
			case UnitCategory.HLF:
			case UnitCategory.KDOW:
			case UnitCategory.KLF:
			case UnitCategory.KRBM:
			case UnitCategory.STBM:
			case UnitCategory.GEBM:
			case UnitCategory.LF:
			case UnitCategory.MLF:
			case UnitCategory.MTW:
			case UnitCategory.RW:
			case UnitCategory.TLF:
			case UnitCategory.WLF:
			case UnitCategory.KEF:
                return true;
            default:
                return false;
        }
    }


    /// <summary>
    /// The suggestion variant leaves out ITH and ITW.
    /// </summary>
    public static bool IsDoctor(this Unit unit, bool forDoctorSuggestion = false)
    {
        if (forDoctorSuggestion)
            return unit.Category switch
            {
                UnitCategory.NEF or UnitCategory.RTH or UnitCategory.NAW => true,
                _ => false
            };
        return unit.Category switch
        {
            UnitCategory.ITH or UnitCategory.ITW or UnitCategory.NEF or UnitCategory.RTH or UnitCategory.NAW => true,
            _ => false
        };
    }
}
