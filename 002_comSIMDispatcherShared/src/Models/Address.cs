/*
 * Innermost level of the address chain: adds an id, an optional commandcenter id, a street and an
 * optional street-number range to the inherited district, city, commune and state fields.
 */
using ReactiveUI.Fody.Helpers;

namespace com.SIMDispatcher.Shared.Models
{
    public class Address : AddressDistrict
    {
        [Reactive]
        public int Id
        {
            get;
            set;
        }

        [Reactive]
        public int? CommandcenterId
        {
            get;
            set;
        }

        [Reactive]
        public string Street
        {
            get;
            set;
        }

        [Reactive]
        public int? StreetNumberMin
        {
            get;
            set;
        }

        [Reactive]
        public int? StreetNumberMax
        {
            get;
            set;
        }

        public override string ToString()
        {
            // Null parts print as empty text, so Street "Main", DistrictName null and CityName
            // "Town" give "Main, , Town".
            return $"{Street}, {DistrictName}, {CityName}";
        }
    }
}
