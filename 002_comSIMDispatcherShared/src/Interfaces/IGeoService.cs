/*
 * Declares asynchronous lookups of addresses by id or district, coordinates for an address as a
 * double array, and a route between two such arrays.
 */
using com.SIMDispatcher.Shared.Models;

namespace com.SIMDispatcher.Shared.Interfaces
{
    public interface IGeoService
    {
        Task<Address> GetAddressAsync(int addressId);
        Task<List<Address>> GetAddressesAsync(int districtId);
        Task<double[]> GetCordsAsync(Address address, string houseNumber = "", string searchFormat = "");
        Task<NavigationRoute> GetRouteAsync(Country country, double[] start, double[] end, bool flight);
    }
}
