/*
 * Describes a place either as a POI or as an address with street number, plus optional coordinates
 * and accuracy. When a Poi is set it takes over: Address and StreetNumber read through to it, and
 * the derived strings prefer its data. Derived properties carry [JsonIgnore] and are rebuilt on
 * each read, so only Address, StreetNumber, Poi, coordinates and accuracy get serialized.
 */
using ReactiveUI.Fody.Helpers;
using System;
using System.Text.Json.Serialization;
using ReactiveUI;

namespace com.SIMDispatcher.Shared.Models
{
    public class Location : ReactiveObject, IComparable<Location>
    {
        private Address _address;
        private string _streetNumber;

        /// <summary>
        /// Reads come from the Poi whenever one is set, but writes always go to the backing field,
        /// so an address assigned while a Poi is present stays hidden until Poi is cleared. Unlike
        /// the [Reactive] properties, this one raises no change notification.
        /// </summary>
        public Address Address
        {
            get
            {
                if (this.IsNoPoiSet)
                    return _address;
                
                return this.Poi.Address;
            }
            set
            {
                _address = value;
            }
        }
        /// <summary>
        /// Same read-through rule as Address: the Poi's street number wins over the stored one.
        /// </summary>
        public string StreetNumber
        {
            get
            {
                if (this.IsNoPoiSet)
                    return _streetNumber;

                return this.Poi.StreetNumber;
            }
            set
            {
                _streetNumber = value;
            }
        }

        [Reactive]
        public Poi Poi { get; set; }

        [Reactive]
        public double? Lat { get; set; }

        [Reactive]
        public double? Lng { get; set; }

        [Reactive]
        public LocationAccuracy Accuracy { get; set; }


        [JsonIgnore]
        public bool IsNoPoiSet
        {
            get
            {
                return (this.Poi is null);
            }
        }

        [JsonIgnore]
        public bool IsNoAddressSet
        {
            // Goes through the Address getter, so with a Poi set this reports whether the Poi has
            // an address.
            get
            {
                return (this.Address is null);
            }
        }

        [JsonIgnore]
        public string ObjectName
        {
            get
            {
                if (this.IsNoPoiSet)
                    return "";
                
                return this.Poi.Name;
            }
        }

        [JsonIgnore]
        public string Street
        {
            get
            {
                if (this.Address is not null)
                    return this.Address.Street;

                return "";
            }
        }

        [JsonIgnore]
        public string City
        {
            get
            {
                if (this.Address is not null)
                    return this.Address.CityName;

                return "";
            }
        }

        [JsonIgnore]
        public string District
        {
            get
            {
                if (this.Address is not null)
                    return this.Address.DistrictName;
                else
                    return "";
            }
        }
        
        /// <summary>
        /// Returns a business name or street+cityname
        /// </summary>
        [JsonIgnore]
        public string VerbalDestination
        {
            get
            {
                if (!this.IsNoPoiSet)
                {
                    // Next(1, 100) yields 1 to 99, so the verbal name is chosen for 49 of those 99
                    // values; repeated reads can return different text.
                    if (!String.IsNullOrWhiteSpace(this.Poi.VerbalName) && new Random().Next(1, 100) < 50)
                        return this.Poi.VerbalName;
                    else
                        return this.Poi.Name;
                }

                if (!IsNoAddressSet)
                    return this.Address.Street + ", " + this.Address.CityName;

                return "";
            }
        }

        [JsonIgnore]
        public string Key
        {
            get
            {
                // With a Poi the key comes from its Id, e.g. Id 7 gives "POI-7"; otherwise the
                // stored address field is used, e.g. district "North" and street "Main St" give
                // "ADDRESS-NORTH-MAIN ST", and no address gives "NOTSET". The street number never
                // enters the key.
                if (!this.IsNoPoiSet)
                    return $"POI-{this.Poi.Id}".ToUpper();

                if (this._address == null) return "NOTSET";

                return $"ADDRESS-{this._address.DistrictName}-{this._address.Street}".ToUpper();

            }
        }

        public Location()
        {
        }
        
        /// <summary>
        /// Throws on a null address; the street number defaults to empty.
        /// </summary>
        public Location(Address address, string streetNumber = "")
        {
            this.Address = address ?? throw new ArgumentNullException(nameof(address));
            this.StreetNumber = streetNumber;
        }

        public Location(Poi poi)
        {
            this.Poi = poi ?? throw new ArgumentNullException(nameof(poi));
        }

        /// <summary>
        /// Joins object name, street with number, district, city and commune, adding a comma only
        /// once text exists. An empty street number leaves a space before the next comma, e.g.
        /// "Station, Main St , North", which the final Replace turns into "Station, Main St,
        /// North"; Trim drops a trailing space.
        /// </summary>
        public override string ToString()
        {
            string retval = "";

            // Business / Station / Object
            if (!String.IsNullOrWhiteSpace(this.ObjectName))
                retval += String.IsNullOrWhiteSpace(retval) ? this.ObjectName : ", " + this.ObjectName;

            // Street, StreetNumber
            if (this.Address is not null && !String.IsNullOrWhiteSpace(this.Address.Street))
                retval += String.IsNullOrWhiteSpace(retval) ? this.Address.Street + " " + StreetNumber : ", " + this.Address.Street + " " + StreetNumber;

            // District
            if (this.Address is not null && !String.IsNullOrWhiteSpace(this.Address.DistrictName))
                retval += String.IsNullOrWhiteSpace(retval) ? this.Address.DistrictName : ", " + this.Address.DistrictName;

            // City
            if (this.Address is not null && !String.IsNullOrWhiteSpace(this.Address.CityName))
                retval += String.IsNullOrWhiteSpace(retval) ? this.Address.CityName : ", " + this.Address.CityName;

            // Commune
            if (this.Address is not null && !String.IsNullOrWhiteSpace(this.Address.CommuneName))
                retval += String.IsNullOrWhiteSpace(retval) ? this.Address.CommuneName : ", " + this.Address.CommuneName;

            return retval.Replace(" ,", ",").Trim();

        }

        /// <summary>
        /// Orders by the ToString display text, case-insensitively; a null other throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(Location other)
        {
            return String.Compare(this.ToString(), other.ToString(), StringComparison.InvariantCultureIgnoreCase);
        }

    }
}
