// Stand-in for Xamarin.Essentials (Location, Geolocation, Geocoding): the fix is the host's GPS
// setting (Android.Host.Settings.Gps, TALSAVEX_GPS; none gives null). No geocoder can be had, so a
// placemark only names the coordinates it was given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android.Host;

namespace Xamarin.Essentials
{
    public enum DistanceUnits { Kilometers, Miles }

    public enum GeolocationAccuracy { Default, High }

    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool IsFromMockProvider { get; set; }

        /// <summary>Great-circle distance (haversine, mean earth radius 6371 km).</summary>
        public static double CalculateDistance(Location from, Location to, DistanceUnits units)
        {
            double rad = Math.PI / 180.0;
            double dLat = (to.Latitude - from.Latitude) * rad;
            double dLon = (to.Longitude - from.Longitude) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                     + Math.Cos(from.Latitude * rad) * Math.Cos(to.Latitude * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double km = 6371.0 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? km / 1.609344 : km;
        }
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) => DesiredAccuracy = accuracy;

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var fix = Settings.Gps;
            return Task.FromResult(fix == null ? null : new Location(fix[0], fix[1]));
        }
    }

    public class Placemark
    {
        public Location Location { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string FeatureName { get; set; }
        public string PostalCode { get; set; }
        public string SubLocality { get; set; }
        public string Thoroughfare { get; set; }
        public string SubThoroughfare { get; set; }
        public string Locality { get; set; }
        public string AdminArea { get; set; }
        public string SubAdminArea { get; set; }
    }

    public static class Geocoding
    {
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location)
        {
            string name = location.Latitude.ToString("0.######", CultureInfo.InvariantCulture) + ","
                        + location.Longitude.ToString("0.######", CultureInfo.InvariantCulture);
            IEnumerable<Placemark> found = new[] { new Placemark { Location = location, FeatureName = name, Thoroughfare = name } };
            return Task.FromResult(found);
        }
    }
}
