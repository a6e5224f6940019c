/*
 * Adds district data to the city level: id, name, postal code, coordinates as doubles and a phone
 * prefix, each setter raising ReactiveUI change notifications.
 */
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class AddressDistrict : AddressCity
    {
        [Reactive]
        public int DistrictId
        {
            get;
            set;
        }

        [Reactive]
        public string DistrictName
        {
            get;
            set;
        }

        [Reactive]
        public string DistrictZip
        {
            get;
            set;
        }

        [Reactive]
        public double DistrictLat
        {
            get;
            set;
        }

        [Reactive]
        public double DistrictLng
        {
            get;
            set;
        }

        [Reactive]
        public string DistrictPhonePrefix
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Concatenation turns nulls into empty text, so name "North" with zip "12345" gives
            // "North (12345)", and both unset give " ()".
            return DistrictName + " (" + DistrictZip + ")";
        }
    }
}
