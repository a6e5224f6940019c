using System;
using GARVAZA.Shared.Models;

namespace GARVAZA.Shared.Extensions
{
    public static class CoordinatesExtensions
    {

        /// <summary>
        /// Returns distance in Kilometers
        /// </summary>
        public static double DistanceTo(this Coordinates source, Coordinates targetCoordinates)
        {
            var unitOfLength = Coordinates.UnitOfLength.Kilometers;
            return DistanceTo(source, targetCoordinates, unitOfLength);
        }

        /// <summary>
        /// Returns distance your you choose UnitOfLength
        /// </summary>
        public static double DistanceTo(this Coordinates baseCoordinates, Coordinates targetCoordinates, Coordinates.UnitOfLength unitOfLength)
        {
            // Spherical law of cosines on latitudes and longitude difference in radians.
            var baseRad = Math.PI * baseCoordinates.Latitude / 180;
            var targetRad = Math.PI * targetCoordinates.Latitude / 180;
            var theta = baseCoordinates.Longitude - targetCoordinates.Longitude;
            var thetaRad = Math.PI * theta / 180;

            double dist =
                Math.Sin(baseRad) * Math.Sin(targetRad) + Math.Cos(baseRad) *
                Math.Cos(targetRad) * Math.Cos(thetaRad);
            // Rounding can push the cosine just above 1 for identical points; it is clamped so
            // Acos gives 0 and not NaN.
            dist = Math.Acos(Math.Clamp(dist, -1, 1));

            dist = dist * 180 / Math.PI;
            // Degrees times 60 gives nautical miles; times 1.1515 gives statute miles, e.g. 1
            // degree ≈ 69.09 miles ≈ 111.2 km.
            dist = dist * 60 * 1.1515;

            return unitOfLength.ConvertFromMiles(dist);
        }
    }
}
