/*
 * A latitude and longitude pair in degrees. The nested UnitOfLength turns a distance in miles into
 * another unit with a fixed factor; the distance extension works in miles and passes its result
 * through one of these units.
 */
namespace GARVAZA.Shared.Models
{
    public class Coordinates
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public Coordinates(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public class UnitOfLength
        {
            private readonly double fromMilesFactor;

            private UnitOfLength(double fromMilesFactor)
            {
                this.fromMilesFactor = fromMilesFactor;
            }

            public double ConvertFromMiles(double input)
            {
                return input * fromMilesFactor;
            }

            /// <summary>
            /// Each factor is units per mile, so 2 miles gives 3218.68 Meters or 3.218688
            /// Kilometers.
            /// </summary>
            public static UnitOfLength Meters = new UnitOfLength(1609.34);
            public static UnitOfLength Kilometers = new UnitOfLength(1.609344);
            public static UnitOfLength NauticalMiles = new UnitOfLength(0.8684);
            public static UnitOfLength Miles = new UnitOfLength(1);
        }

    }
}
