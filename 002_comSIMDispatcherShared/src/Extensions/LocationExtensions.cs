/*
 * Fills a location's coordinates and accuracy from the most exact source available, stepping down
 * to coarser sources when a lookup returns null.
 */
using com.SIMDispatcher.Shared.Interfaces;
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Extensions;

public static class LocationExtensions
{
    /// <summary>
    /// The linked POI's coordinates come first (Object). Otherwise, with a street number and an
    /// address, it tries a house-number lookup (Housenumber), then a lookup with an empty number
    /// (Street), then the address's district coordinates (District); with only an address, the
    /// house-number step is skipped. With neither POI nor address, the coordinates become null and
    /// accuracy NotSet. A non-null lookup result is read as latitude at index 0 and longitude at
    /// index 1.
    /// </summary>
    public static async Task FindBestCordsAsync(this Location location, IGeoService geoService, string searchFormat = "")
    {
        if (location.Poi != null)
        {
            location.Lat = location.Poi.Lat;
            location.Lng = location.Poi.Lng;
            location.Accuracy = LocationAccuracy.Object;
        }
        else if (!String.IsNullOrWhiteSpace(location.StreetNumber) && location.Address != null)
        {
            var cords = await geoService.GetCordsAsync(location.Address, location.StreetNumber, searchFormat);
            if (cords != null)
            {
                location.Lat = cords[0];
                location.Lng = cords[1];
                location.Accuracy = LocationAccuracy.Housenumber;
            }
            else
            {
                cords = await geoService.GetCordsAsync(location.Address, "", searchFormat);
                if (cords != null)
                {
                    location.Lat = cords[0];
                    location.Lng = cords[1];
                    location.Accuracy = LocationAccuracy.Street;
                }
                else
                {
                    location.Lat = location.Address.DistrictLat;
                    location.Lng = location.Address.DistrictLng;
                    location.Accuracy = LocationAccuracy.District;
                }
            }
        }
        else if (location.Address != null)
        {
            var cords = await geoService.GetCordsAsync(location.Address, "", searchFormat);
            if (cords != null)
            {
                location.Lat = cords[0];
                location.Lng = cords[1];
                location.Accuracy = LocationAccuracy.Street;
            }
            else
            {
                location.Lat = location.Address.DistrictLat;
                location.Lng = location.Address.DistrictLng;
                location.Accuracy = LocationAccuracy.District;
            }
        }
        else
        {
            location.Lat = null;
            location.Lng = null;
            location.Accuracy = LocationAccuracy.NotSet;
        }
    }
}
