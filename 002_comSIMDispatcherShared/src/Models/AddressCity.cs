/*
 * Adds a city id and name on top of the commune level; ToString shows only the city name, or an
 * empty string when it is unset.
 */
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class AddressCity : AddressCommune
    {
        [Reactive]
        public int CityId
        {
            get;
            set;
        }

        [Reactive]
        public string CityName
        {
            get;
            set;
        }

        public override string ToString()
        {
            return CityName ?? "";
        }
    }
}
