/*
 * Turns a timestamp into a German phrase for how long ago it was, rounds a time up to the next
 * quarter hour, and decides whether a moment is at night. The night check gets that day's sunrise
 * and sunset from CalculateSun for one fixed location.
 */
using System;
using GARVAZA.Shared.Models;

namespace GARVAZA.Shared.Extensions
{
    public static class DateTimeExtensions
    {
        public static string ToHumanReadable(this DateTime source)
        {
            // The age is measured against the local clock, DateTime.Now. Math.Abs lets a time in
            // the future fall into the same bands.
            var ts = new TimeSpan(DateTime.Now.Ticks - source.Ticks);
            var delta = Math.Abs(ts.TotalSeconds);

            if (delta < 60)
            {
                return ts.Seconds == 1 ? "vor 1 Sekunde" : "vor " + ts.Seconds + " Sekunden";
            }
            if (delta < 2 * 60)
            {
                return "vor 1 Minute";
            }
            if (delta < 45 * 60)
            {
                return "vor " + ts.Minutes + " Minuten";
            }
            if (delta < 90 * 60)
            {
                return "vor 1 Stunde";
            }
            if (delta < 24 * 60 * 60)
            {
                return ts.Hours == 1 ? "vor 1 Stunde" : "vor " + ts.Hours + " Stunden";
            }
            if (delta < 48 * 60 * 60)
            {
                return "gestern";
            }
            if (delta < 30 * 24 * 60 * 60)
            {
                return "vor " + ts.Days + " Tagen";
            }
            if (delta < 12 * 30 * 24 * 60 * 60)
            {
                // Months are whole 30-day blocks, so 75 days gives 2 and "vor 2 Monaten"; 30 to 59
                // days give "vor 1 Monat".
                var months = Convert.ToInt32(Math.Floor(ts.Days / 30.0));
                return months <= 1 ? "vor 1 Monat" : "vor " + months + " Monaten";
            }

            var years = Convert.ToInt32(Math.Floor(ts.Days / 365.0));
            return "vor " + (years <= 1 ? "einem Jahr" : years + " Jahren");
        }

        public static DateTime RoundUpQuarter(this DateTime source)
        {
            var dt5 = new DateTime(source.Year, source.Month, source.Day, source.Hour, source.Minute, 0);
            // Seconds are dropped first, then the minutes are filled up to the next multiple of
            // 15: 10:07:30 becomes 10:15:00, and 10:15:40 becomes 10:15:00.
            return dt5.AddMinutes((source.Minute % 15 == 0) ? 0 : 15 - source.Minute % 15);
        }

        public static bool IsNight(this DateTime source)
        {
            // The sun times are always computed for latitude 51, longitude 10. Night starts 45
            // minutes after sunset and ends at sunrise. If no sunrise exists, both times stay at
            // default(DateTime), so almost every source counts as night.
            var cs = new CalculateSun(latitude: 51, longtitude: 10, source.Year, source.Month, source.Day);

            if (source > cs.Sunset.AddMinutes(45))
            {
                return true;
            }

            return source < cs.Sunrise;
        }

    }
}
