/*
 * Estimates sunrise and sunset for a date and place with a short solar-position formula, and
 * stores both in readonly fields. All the work happens in the constructor. If the sun never
 * crosses the horizon that day, both fields stay at default(DateTime).
 */
using System;

namespace GARVAZA.Shared.Models
{
    public class CalculateSun
    {
        public readonly DateTime Sunrise;
        public readonly DateTime Sunset;

        public CalculateSun(double latitude, double longtitude, int year, int month, int day)
        {
            var lat = latitude;
            var lng = longtitude;

            // convert the latitude to radians
            lat = 0.017453292519943295 * lat;

            // calculate the day of the year
            var n = 275 * month / 9 - 2 * ((month + 9) / 12) + day - 30;

            var lngSun = 4.8771 + 0.0172 * (n + 0.5 - lng / 360);

            var correction = 0.03342 * Math.Sin(lngSun + 1.345);

            double ra = 57.29577951308232 * (Math.Atan(Math.Tan(lngSun + correction)) -
                        Math.Atan(0.9175 * Math.Tan(lngSun + correction)) - correction);

            // calculate the Sun's declination
            var sinDec = 0.3978 * Math.Sin(lngSun + correction);
            var cosDec = Math.Sqrt(1 - sinDec * sinDec);

            var cosH = (sinDec * Math.Sin(lat) + 0.0145) / (Math.Cos(lat) * cosDec);

            // When |cosH| is above 1 there is no sunrise or sunset that day. The constructor
            // returns early, leaving Sunrise and Sunset unset.
            if (Math.Abs(cosH) > 1)
            {
                return;
            }

            // Atan(x / √(1 − x²)) equals asin(x), so h is the arcsine of cosH, in degrees.
            var h = 57.29577951308232 * Math.Atan(cosH / Math.Sqrt(1 - cosH * cosH));

            var t = 8 - (lng + ra + h) / 15;

            // Hours are truncated and the fraction becomes minutes: t = 6.75 gives 6 h 45 min.
            var rightH = (int)t;
            var rightM = (int)((t - rightH) * 60);

            // An hour of 24 or more, or below 0, falls on the next or the previous day.
            Sunrise = new DateTime(year, month, day).AddHours(rightH).AddMinutes(rightM);

            t = 20 - (lng + ra - h) / 15;


            var leftH = (int)t;
            var leftM = (int)((t - leftH) * 60);

            Sunset = new DateTime(year, month, day).AddHours(leftH).AddMinutes(leftM);
        }
    }
}
