using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.SIMDispatcher.Shared.Interfaces;
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Client.Wpf.Services;

/// <summary>
/// Geocoding through the realm server of the session (the session scope's RealmService). Only the
/// coordinate lookup is used by the client.
/// </summary>
public class GeoService : IGeoService
{
    private readonly RealmService realmService;

    public GeoService(RealmService realmService)
    {
        this.realmService = realmService;
    }

    public Task<Address> GetAddressAsync(int addressId)
    {
        throw new NotSupportedException();
    }

    public Task<List<Address>> GetAddressesAsync(int districtId)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Null when the realm server finds no coordinates, as LocationExtensions.FindBestCordsAsync
    /// expects.
    /// </summary>
    public async Task<double[]> GetCordsAsync(Address address, string houseNumber = "", string searchFormat = "")
    {
        try
        {
            return await realmService.Bridge.GeocodingGetAsync(address, houseNumber, searchFormat);
        }
        catch (ClientError)
        {
            return null;
        }
    }

    public Task<NavigationRoute> GetRouteAsync(Country country, double[] start, double[] end, bool flight)
    {
        throw new NotSupportedException();
    }
}
